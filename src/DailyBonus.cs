/*
 * Serializable data for one daily bonus day: an ID, a localized name and description, and the
 * rewards paid together.
 */
using System;

[Serializable]
public class DailyBonus
{
    [Serializable]
    public class Bonus
    {
        public BonusType BonusType = BonusType.COIN;
        public int BonusID = 0;
        public int BonusCount = 0;
    }

    public int ID = 0;
    public Localize.String Name = null;
    public Localize.String Description = null;
    public Bonus[] Bonuses = null;
}
