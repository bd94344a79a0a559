/// <summary>
/// Nine members in three rows of three, valued 0 through 8 in declaration order.
/// </summary>
public enum Origin {
    UL, UC, UR,
    ML, MC, MR,
    LL, LC, LR,
}
