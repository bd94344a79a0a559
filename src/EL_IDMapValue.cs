/// <summary>
/// EL_IDMap に格納できる値（ＩＤを持つ）
/// </summary>
public interface EL_IDMapValue<K>
{
	/// <summary>ＩＤを返す</summary>
	K GetID();
}
