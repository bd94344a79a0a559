/*
 * Tracks a daily bonus streak in static state shared by the whole game. Initialize copies the
 * instance's List into the static array and starts a fresh streak. Each frame, Update compares
 * today's date with the last bonus date and grows or resets the payable count. PayDailyBonus pays
 * the current day's rewards and steps to the next day. The lookups and the index setter read the
 * array's length, so Initialize must have run first.
 */
using System;
using UnityEngine;

public class DailyBonuses : EL_XMLImportSingleton<DailyBonuses>
{
    ///////////////////////////////////////////////////////////////////////////

    private const int   BONUS_COUNT_MAX = 999;
    private const string BONUS_MENU_NAME = "Menu_DailyBonus";

    public DailyBonus[] List = null;

    ///////////////////////////////////////////////////////////////////////////

    private static DailyBonus[] sDailyBonuses = null;
    private static DateTime sLastBonusDate = DateTime.Now;
    private static int sPayableBonusCount = 0;
    private static int sPayableBonusIndex = 0;

    public static DailyBonus[] GetDailyBonuses()
    {
        return sDailyBonuses;
    }

    public static DailyBonus GetDailyBonus(int iIndex)
    {
        return (0 <= iIndex && iIndex < sDailyBonuses.Length) ?
            sDailyBonuses[iIndex] : null;
    }

    public static void SetLastBonusDate(DateTime iDate)
    {
        sLastBonusDate = iDate;
    }

    public static DateTime GetLastBonusDate()
    {
        return sLastBonusDate;
    }

    public static void SetPayableBonusCount(int iCount)
    {
        sPayableBonusCount = Mathf.Clamp(iCount, 0, BONUS_COUNT_MAX);
    }

    public static int GetPayableBonusCount()
    {
        return sPayableBonusCount;
    }

    public static void SetPayableBonusIndex(int iIndex)
    {
        // Clamps to a valid day: with 7 entries, any value ends up within 0..6.
        sPayableBonusIndex = Mathf.Clamp(iIndex, 0, sDailyBonuses.Length - 1);
    }

    public static int GetPayableBonusIndex()
    {
        return sPayableBonusIndex;
    }

    public static bool BootDailyBonusMenu(GameObject iCaller)
    {
        if (GetPayableBonusCount() <= 0) { return false; }
        if (!Tutorial.IsFinish()) { return false; }

        return UI_Manager.BootMenu(iCaller, BONUS_MENU_NAME);
    }

    public static DailyBonus PayDailyBonus()
    {
        DailyBonus tBonus = GetDailyBonus(GetPayableBonusIndex());
        if (tBonus != null)
        {
            // Only coin rewards are paid here; other bonus types are skipped.
            foreach (DailyBonus.Bonus tBonusData in tBonus.Bonuses)
            {
                switch (tBonusData.BonusType)
                {
                    case BonusType.COIN:
                        PlayCoin.Add(tBonusData.BonusCount);
                        break;
                }
            }
        }

        sPayableBonusCount = Mathf.Max(sPayableBonusCount - 1, 0);
        // The index is incremented and then wrapped: with 7 days, index 6 becomes 7 % 7 = 0,
        // restarting the cycle.
        sPayableBonusIndex = ++sPayableBonusIndex % sDailyBonuses.Length;

        return tBonus;
    }

    protected override void Initialize()
    {
        sDailyBonuses = List;
        sLastBonusDate = GetNowDate();
        sPayableBonusCount = 1;
        sPayableBonusIndex = 0;
    }

    private void Update()
    {
        DateTime tDate = GetNowDate();
        // Both dates are midnights, so the difference is a whole number of days; a clock set back
        // gives zero or less and changes nothing.
        int tIntervalDay = (int)(tDate - sLastBonusDate).TotalDays;
        if (tIntervalDay <= 0) { return; }

        // A gap of exactly one day adds one payable bonus to the streak; a gap of two days or more
        // restarts at day 0 with a single bonus.
        if (tIntervalDay == 1) { sPayableBonusCount = Mathf.Min(sPayableBonusCount + 1, BONUS_COUNT_MAX); }
        else                   { sPayableBonusCount = 1; sPayableBonusIndex = 0; }

        sLastBonusDate = tDate;
        GameData.Save(false);
    }

    private static DateTime GetNowDate()
    {
        return DateTime.Now.Date;
    }
}
