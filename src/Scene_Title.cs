/*
 * Title scene state. On entry it opens the curtain, moire and title menus one frame apart, frees
 * unused assets and starts the title BGM. On exit it terminates whichever of those three menus
 * still exist.
 */
using UnityEngine;
using System.Collections;


/// <summary>
/// タイトルシーン
/// </summary>
public class Scene_Title : Scene
{
    private const string MENU_TITLE  = "Menu_Title";
    private const string MENU_MOIRE  = "Menu_Moire";
    private const string MENU_CURTAIN  = "Menu_Curtain";

    /// <summary>
    /// 入ってきたらすること
    /// </summary>
    protected override IEnumerator SceneInitialize()
	{
        // メニューの表示
        UI_Manager.BootMenu(null, MENU_CURTAIN);
        yield return null;

        // メニューの表示
        UI_Manager.BootMenu(null, MENU_MOIRE);
        yield return null;

        // メニューの表示
        UI_Manager.BootMenu(null, MENU_TITLE);
        yield return null;

        // 未使用のアセットの解放
        yield return Resources.UnloadUnusedAssets();

        // BGM再生
        SoundManager.Play(BGM.TITLE);

        // The Play call above does nothing when TITLE is already the current BGM, so re-entering
        // the title keeps the track running.
        yield return null;
	}


    /// <summary>
    /// 出て行くときにすること
    /// </summary>
    protected override IEnumerator SceneTerminate()
    {
        ELEZ_Menu aMenu;

        // Each menu is looked up and terminated on its own, so a missing one does not stop the
        // others.
        aMenu = UI_Manager.GetMenu<ELEZ_Menu>(MENU_TITLE, false);
        if (aMenu != null)
        {
            aMenu.Terminate();
        }
        aMenu = UI_Manager.GetMenu<ELEZ_Menu>(MENU_CURTAIN, false);
        if (aMenu != null)
        {
            aMenu.Terminate();
        }
        aMenu = UI_Manager.GetMenu<ELEZ_Menu>(MENU_MOIRE, false);
        if (aMenu != null)
        {
            aMenu.Terminate();
        }

        yield return null;
    }


    /// <summary>
    /// 割り込まれた時のコールバック
    /// </summary>
    public override int Interrupt(int iParameter)
    {
        return base.Interrupt(iParameter);
    }
}
