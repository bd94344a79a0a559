/*
 * Builds an ID-to-string map from the imported List during Initialize and answers lookups from it.
 * Initialize must run before any GetString call, because the map is created there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameStrings : EL_XMLImportSingleton<GameStrings>
{    
    private static GameString[] sGameStrings = null;

    public GameString[] List;

    private static EL_IDMap<string, GameString> sGameStringMap;

    public static string GetString(string iID)
    {
        return (string)(Localize.String)GetGameString(iID);
    }

    /// <summary>
    /// The looked-up text is used as a String.Format pattern, so "{0}" in it is replaced by the
    /// first parameter.
    /// </summary>
    public static string GetString(string iID, params object[] iParams)
    {
        return String.Format(GetString(iID), iParams);
    }

    public static GameString[] GetGameStrings()
    {
        return sGameStrings;
    }

    public static GameString GetGameString(string iID)
    {
        // An unknown ID returns null instead of throwing.
        return (sGameStringMap.ContainsKey(iID)) ? (sGameStringMap[iID]) : null;
    }

    protected override void Initialize()
    {
        sGameStrings = List;
        sGameStringMap = new EL_IDMap<string, GameString>(List, null);
    }
}
