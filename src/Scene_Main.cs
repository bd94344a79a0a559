/*
 * Main gameplay scene state. On entry it clears the menus, creates the lights, stage, gimmicks,
 * play coin, coin pool, coin generator and a test root from Resources through
 * SceneManager.Instantiate, so each lands under the current scene root, and then shows the main
 * menu. On exit it stops item timers and ends the main menu.
 */
using UnityEngine;
using System.Collections;


/// <summary>
/// メインシーン
/// </summary>
public class Scene_Main : Scene
{
    private const string MENU_MAIN	 = "Menu_Main";
	private const string MENU_DUMMYAD = "Menu_Ad";

    /// <summary>
    /// 入ってきたらすること
    /// </summary>
    protected override IEnumerator SceneInitialize()
    {
        // メニューの削除
        UI_Manager.DestroyMenus();
        // Each yield spreads the loading over frames, with one load or one instantiate per frame.
        yield return null;

        // ライト
        Transform aLightResource = Resources.Load("Objects/Lights", typeof(Transform)) as Transform;
        yield return null;
        SceneManager.Instantiate(aLightResource);
        yield return null;

        // ステージ
        Transform aStageResource = Resources.Load("Objects/Stages", typeof(Transform)) as Transform;
        yield return null;
        SceneManager.Instantiate(aStageResource);
        yield return null;

        // ギミック
        Transform aGimmickResource = Resources.Load("Gimmicks/Gimmicks", typeof(Transform)) as Transform;
        yield return null;
        SceneManager.Instantiate(aGimmickResource);
        yield return null;

		// プレイコイン
		Transform aPlayCoinResource = Resources.Load("Objects/PlayCoin", typeof(Transform)) as Transform;
		yield return null;
		SceneManager.Instantiate(aPlayCoinResource);
		yield return null;

		// こいんプール
		Transform aCoinPoolResource = Resources.Load("CoinPool/CoinPoolManager", typeof(Transform)) as Transform;
		yield return null;
		SceneManager.Instantiate(aCoinPoolResource);
		yield return null;

        // こいん生成機
        Transform aCoinGeneratorResource = Resources.Load("Objects/CoinGenerator", typeof(Transform)) as Transform;
        yield return null;
        // Local to the scene root, so the generator sits 6 units up and 2.5 along positive z from
        // that root.
        SceneManager.Instantiate(aCoinGeneratorResource, new Vector3(0.0f, 6.0f, 2.5f), Quaternion.identity);
        yield return null;

		// test
		Transform aLoadTestResource = Resources.Load("Objects/LoadTestRoot", typeof(Transform)) as Transform;
		yield return null;
		SceneManager.Instantiate(aLoadTestResource, new Vector3(0.0f, 1.1f, -5.0f), Quaternion.identity);
		yield return null;		

        // メニューの表示
        UI_Manager.BootMenu(null, MENU_MAIN);

        // 神トリガーを反応しないように
        Gimmick_GoddessTrigger.SetTriggerFalse();

        // 未使用のアセットの解放
        yield return Resources.UnloadUnusedAssets();
        yield return null;
    }


    /// <summary>
    /// 出て行くときにすること
    /// </summary>
    protected override IEnumerator SceneTerminate()
    {
        ELEZ_Menu aMenu;

        // アイテムのタイマーはメインシーンでだけ動かす
        Items.SetTimerActive(false);

        // The menu may already be gone, so Terminate is called only when the lookup finds it.
        aMenu = UI_Manager.GetMenu<ELEZ_Menu>(MENU_MAIN, false);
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
        // 購入結果のダイアログは遷移を終えたメインシーンでだけ出す
        Products.SetIsOpenDialog(iParameter == INTERRUPT_FADE_IN_FINISH);
        // Every interrupt overwrites the flag: only INTERRUPT_FADE_IN_FINISH sets it true, and any
        // later interrupt, such as the next fade-out, turns it back off.
        return base.Interrupt(iParameter);
    }
}
