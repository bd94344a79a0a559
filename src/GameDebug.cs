/*
 * Keeps the debug switches in process memory and opens or closes the debug menus through
 * UI_Manager. Every switch starts false, none is ever saved, and setting the render switch also
 * opens or closes its menu.
 */
using UnityEngine;

/// <summary>
/// デバッグ用ユーティリティ
/// </summary>
public static class GameDebug
{
    private const string DEBUG_MENU_NAME = "Menu_Debug";
    private const string DEBUG_RENDER_MENU_NAME = "Menu_DebugRender";

    /// <summary>
    /// Default struct values leave all three switches false until a setter changes them.
    /// </summary>
    private struct Parameters
    {
        public bool DebugRender;
        public bool UnlockAll;
        public bool BattleDebug;
    }

    private static Parameters sParameters;

    #region Debug Menu
    public static bool BootDebugMenu(GameObject iResumeObject)
    {
        return UI_Manager.BootMenu(iResumeObject, DEBUG_MENU_NAME);
    }

    public static void TerminateDebugMenu()
    {
        // The false argument is passed on each lookup of an existing menu here. Closing does
        // nothing when the lookup returns null.
        ELEZ_Menu lMenu = UI_Manager.GetMenu<ELEZ_Menu>(DEBUG_MENU_NAME, false);
        if (lMenu != null)
        {
            lMenu.Terminate();
        }
    }

    public static bool IsDebugMenu()
    {
        ELEZ_Menu lMenu = UI_Manager.GetMenu<ELEZ_Menu>(DEBUG_MENU_NAME, false);
        return (lMenu != null && lMenu.IsBoot());
    }
    #endregion

    #region Debug Render
    public static void SetDebugRender(bool iIsRender)
    {
        sParameters.DebugRender = iIsRender;
        // The flag is stored first, so IsDebugRender already reflects the new value while the menu
        // is being opened or closed.
        if (IsDebugRender())
        {
            UI_Manager.BootMenu(null, DEBUG_RENDER_MENU_NAME);
        }
        else
        {
            ELEZ_Menu lMenu = UI_Manager.GetMenu<ELEZ_Menu>(DEBUG_RENDER_MENU_NAME, false);
            if (lMenu != null)
            {
                lMenu.Terminate();
            }
        }
    }

    public static bool IsDebugRender()
    {
        return sParameters.DebugRender;
    }
    #endregion

    #region Unlock All
    public static void SetUnlockAll(bool iIs)
    {
        sParameters.UnlockAll = iIs;
    }

    public static bool IsUnlockAll()
    {
        return sParameters.UnlockAll;
    }
    #endregion

    #region Battle Debug
    public static void SetBattleDebug(bool iIs)
    {
        sParameters.BattleDebug = iIs;
    }

    public static bool IsBattleDebug()
    {
        return sParameters.BattleDebug;
    }
    #endregion
}
