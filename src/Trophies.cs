/*
 * Keeps the trophy table loaded from XML in static arrays, unlocks trophies when game code reports
 * progress through CheckTrophies, and shows each new trophy in a UI_TrophyGet pop-up. Initialize
 * builds an ID map and one array per TrophyType in list order. CheckTrophies pushes the IDs it
 * unlocks onto a stack and shows the top one, and each pop-up's destroy callback then shows the
 * next, so pop-ups appear one at a time, the most recent first.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using System.Collections.Generic;

public class Trophies : EL_XMLImportSingleton<Trophies>
{
    public Trophy[] TrophyList;

    private static Trophy[] sTrophies = null;

    private static EL_IDMap<int, Trophy> sTrophyMap;
    /// <summary>
    /// Indexed by (int)TrophyType. Each entry lists that type's trophies in TrophyList order, the
    /// order that the index-based checks below rely on.
    /// </summary>
    private static Trophy[][] sTypeTrophies;

    /// <summary>
    /// IDs waiting for their pop-up; being a stack, the last ID pushed is shown first.
    /// </summary>
    private static Stack<int> sEffectWaitTrophies;

    public static Trophy GetTrophy(int iTrophyID)
    {
        // Returns null for an unknown ID.
        return sTrophyMap.ContainsKey(iTrophyID) ? sTrophyMap[iTrophyID] : null;
    }

    public static Trophy[] GetTrophies()
    {
        return sTrophies;
    }

    private static Trophy[] GetTrophiesByType(TrophyType iType)
    {
        // Counts first so the array is sized exactly, then fills it in list order.
        int aCount = 0;
        for (int i = 0; i < sTrophies.Length; ++i)
        {
            if (sTrophies[i].Type == iType)
                ++aCount;
        }

        Trophy[] aTrophies = new Trophy[aCount];

        int aIndex = 0;
        for (int i = 0; i < sTrophies.Length; ++i)
        {
            if (sTrophies[i].Type == iType)
            {
                aTrophies[aIndex] = sTrophies[i];
                ++aIndex;
            }
        }

        return aTrophies;
    }

    public static void CheckTrophies(TrophyType iType, int iValue)
    {
        // Types not handled in the switch unlock nothing and show no pop-up.
        int aTypeInt = (int)iType;

        int aID = 0;
        bool aIsGot = false;
        switch (iType)
        {
            // 단계별 트로피
            case TrophyType.PLAYER_LEVEL:
            case TrophyType.COIN_COUNT:
            case TrophyType.GOLD_INGOT_COUNT:
            case TrophyType.PRIZE_COUNT:
            case TrophyType.PRIZE_SELL:
                // Staged trophies: the first locked one in list order whose Condition is met
                // unlocks, at most one per call. Example: locked conditions 10, 50 and 100 with a
                // value of 120 unlock only the 10 trophy now; later calls take the next ones.
                for (int i = 0; i < sTypeTrophies[aTypeInt].Length; i++)
                {
                    if (sTypeTrophies[aTypeInt][i].IsUnlock() == true)
                        continue;

                    if (sTypeTrophies[aTypeInt][i].Condition <= iValue)
                    {
                        sTypeTrophies[aTypeInt][i].SetUnlock(true);
                        sTypeTrophies[aTypeInt][i].SetNew(true);
                        aID = sTypeTrophies[aTypeInt][i].GetID();
                        sEffectWaitTrophies.Push(aID);

                        aIsGot = true;
                        break;
                    }
                }
                break;
            case TrophyType.WATCH_STORY:
                // iValue indexes the WATCH_STORY list directly and must lie within it.
                if (sTypeTrophies[aTypeInt][iValue].IsUnlock() == false)
                {
                    sTypeTrophies[aTypeInt][iValue].SetUnlock(true);
                    sTypeTrophies[aTypeInt][iValue].SetNew(true);
                    aID = sTypeTrophies[aTypeInt][iValue].GetID();
                    sEffectWaitTrophies.Push(aID);

                    aIsGot = true;
                }
                break;
            case TrophyType.PRIZE_COMPLETE:
                bool aIsCompleteAll = true;
                // Trophy i stands for prize series i and unlocks when it is still locked and all
                // SERIES_COUNT prizes of that series are unlocked. Prize IDs start at 1, so with
                // SERIES_COUNT 5, series 2 covers IDs 11 to 15. The entry at SERIES_MAX needs
                // every prize of every series.
                for (int i = 0; i < Prizes.SERIES_MAX; ++i)
                {
                    bool aIsCompleteStage = (sTypeTrophies[aTypeInt][i].IsUnlock() == false);
                    for (int j = 0; j < Prizes.SERIES_COUNT; ++j)
                    {
                        Prize aPrize = Prizes.GetPrize(i * Prizes.SERIES_COUNT + j + 1);
                        aIsCompleteStage = aIsCompleteStage && aPrize.IsUnlock();
                        aIsCompleteAll = aIsCompleteAll && aPrize.IsUnlock();
                    }

                    // 이전에 수집하지 않았을 경우
                    if (aIsCompleteStage)
                    {
                        sTypeTrophies[aTypeInt][i].SetUnlock(true);
                        sTypeTrophies[aTypeInt][i].SetNew(true);
                        aID = sTypeTrophies[aTypeInt][i].GetID();
                        sEffectWaitTrophies.Push(aID);

                        aIsGot = true;
                    }
                }
                
                aIsCompleteAll = aIsCompleteAll && (sTypeTrophies[aTypeInt][Prizes.SERIES_MAX].IsUnlock() == false);
                if (aIsCompleteAll)
                {
                    sTypeTrophies[aTypeInt][Prizes.SERIES_MAX].SetUnlock(true);
                    sTypeTrophies[aTypeInt][Prizes.SERIES_MAX].SetNew(true);
                    aID = sTypeTrophies[aTypeInt][Prizes.SERIES_MAX].GetID();
                    sEffectWaitTrophies.Push(aID);

                    aIsGot = true;
                }
                break;
        }

        if (aIsGot)
        {
            // Only the top ID is shown now; the rest wait for the pop-up callback chain.
            aID = sEffectWaitTrophies.Pop();
            Trophies.GetInstance().TrophyGetEffectSetup(aID);
        }
    }

    void TrophyGetCallBack()
    {
        // Sent while the finished pop-up still lives (it is destroyed at the end of this frame and
        // only then frees the name setter), so the next one is set up a moment later.
        Invoke("TrophyGetNext", 0.1f);
    }

    void TrophyGetNext()
    {
        if (sEffectWaitTrophies.Count != 0)
        {
            int aID = sEffectWaitTrophies.Pop();
            TrophyGetEffectSetup(aID);
        }
    }

    void TrophyGetEffectSetup(int iTrophyID)
    {
        Transform lUI_TrophyGet = UI_Manager.CreateUI<Transform>("UI_TrophyGet");
        string aTrophyName = Trophies.GetTrophy(iTrophyID).Name;
        UI_TrophyGetNameSetter aNameSetter = lUI_TrophyGet.GetComponent<UI_TrophyGetNameSetter>();
        // If the name setter refuses the name, the ID goes back on the stack and no callback is
        // attached.
        if ( !aNameSetter.Setup( aTrophyName ) )
        {
            sEffectWaitTrophies.Push(iTrophyID);
            return;
        }

        EffectTerminator aEffect = lUI_TrophyGet.GetComponent<EffectTerminator>();
        // The pop-up's destroy callback calls TrophyGetCallBack on this object, which continues
        // the chain.
        aEffect.SetDestroyCallback(gameObject, "TrophyGetCallBack");
    }

    protected override void Initialize()
    {
        // Fills the static lookups that every static method here reads, so it has to run before
        // them. The per-type table has one slot for each TrophyType value from 0 to MAX-1.
        sTrophies = TrophyList;
        sTrophyMap = new EL_IDMap<int, Trophy>(sTrophies, 0);

        sTypeTrophies = new Trophy[(int)TrophyType.MAX][];
        for (int i = 0; i < (int)TrophyType.MAX; ++i)
        {
            sTypeTrophies[i] = GetTrophiesByType((TrophyType)i);
        }

        sEffectWaitTrophies = new Stack<int>();
    }
}
