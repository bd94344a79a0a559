/*
 * Runs scene transitions through an EL_FSM whose states are Scene_Title and Scene_Main, and gives
 * each Game.Scene value its own root Transform under this object so scene content can be parented
 * and cleared per scene. A transition is a fade-out, a loading screen, a state change and a
 * fade-in. RequestScene starts it, and OnSceneFadeOut, StartLoadingProcess, SceneStart,
 * FinishLoadingProcess and OnSceneFadeIn carry it forward, sending FSM_INTERRUPT values to the
 * current state at each step. All state is static, so Initialize must run before any static method
 * is used, and sIsChangeScene stays true from the request until the final fade-in ends.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// シーン管理
/// </summary>
public class SceneManager : EL_Singleton<SceneManager>
{
    /// <summary>
    /// Parent of every per-scene root created in Initialize.
    /// </summary>
    private static Transform			sTransform;				///< Transform（キャッシュ）
    /// <summary>
    /// Receives the fade completion callbacks named in RequestScene and FinishLoadingProcess; those
    /// names match this class's private OnSceneFadeOut and OnSceneFadeIn.
    /// </summary>
    private static GameObject			sGameObject = null;		///< GameObject（キャッシュ）

    /// <summary>
    /// Initialize adds one entry for every Game.Scene value, so a lookup by any enum value finds a
    /// root.
    /// </summary>
    private static Dictionary<Game.Scene, Transform>	sSceneTransforms;	///< 各シーンのTransform
    private static EL_FSM<Game.Scene, SceneManager>		sFSM;				///< シーンFSM

    /// <summary>
    /// Starts as TITLE, so a first RequestScene(TITLE, false) is rejected as a duplicate.
    /// </summary>
    private static Game.Scene	sRequestScene;		///< 遷移先シーン
    /// <summary>
    /// Set by RequestScene and cleared only in OnSceneFadeIn, so new requests and the Escape quit
    /// dialog stay blocked through the whole transition.
    /// </summary>
    private static bool			sIsChangeScene;		///< シーンを遷移させているか ※シーンの初期化中も true


    /// <summary>
    /// 遷移先シーンの取得
    /// </summary>
    public static Game.Scene GetRequestScene()
    {
        return sRequestScene;
    }


    /// <summary>
    /// 現在のシーンの取得
    /// </summary>
    public static Game.Scene GetCurrentScene()
    {
        return sFSM.GetCurrentState();
    }


    /// <summary>
    /// シーンを遷移させているか（シーンの初期化中も true）
    /// </summary>
    public static bool IsChangeScene()
    {
        return sIsChangeScene;
    }


    /// <summary>
    /// 指定シーンに遷移させる
    /// </summary>
    public static bool RequestScene(Game.Scene iScene, bool iIsReload)
    {
        // 遷移させている間は遷移できない
        if (IsChangeScene())
        {
            // A second request during a transition is dropped, not queued, and the caller sees
            // false.
            return false;
        }

        // 同じシーンを要求していた場合は遷移できない（リロード要求時を除く）
        if (!iIsReload && GetRequestScene() == iScene)
        {
            // The check is against the last requested scene, not the FSM's current state: once a
            // transition to MAIN has finished, RequestScene(MAIN, false) returns false, while
            // RequestScene(MAIN, true) starts a reload.
            return false;
        }

        // 遷移させるシーンの情報を更新
        sRequestScene = iScene;

        // シーン遷移中状態にする
        sIsChangeScene = true;

        // 画面をフェードアウート
        EL_ScreenFade.Fade(false, sGameObject, "OnSceneFadeOut");

        // 終了ダイアログ表示不可に変更
        UI_Manager.SetQuitDialogEnable(false);

        // フェードアウトを開始したことを通知
        sFSM.Interrupt((int)FSM_INTERRUPT.START_FADEOUT);

        // True only means the fade-out has begun; the state change happens later, in
        // StartLoadingProcess.
        return true;
    }


    /// <summary>
    /// 現在のシーンのルートの取得
    /// </summary>
    public static Transform GetSceneRoot()
    {
        // The key is whatever state the FSM reports, so this follows the FSM and not the requested
        // scene.
        return sSceneTransforms[GetCurrentScene()];
    }


    /// <summary>
    /// 現在のシーン以下のもの全体にブロードキャストメッセージ
    /// </summary>
    public static void Broadcast(string iMessage, object iParameter)
    {
        // シーンの配下のゲームオブジェクトを取得する
        GameObject aSceneRoot = GetSceneRoot().gameObject;

        // すべてのゲームオブジェクトにブロードキャストメッセージ
        aSceneRoot.BroadcastMessage(iMessage, iParameter, SendMessageOptions.DontRequireReceiver);
    }


    /// <summary>
    /// 生成（リソースをシーンの子供にする）
    /// </summary>
    public static T_TYPE Instantiate<T_TYPE>(T_TYPE iResource) where T_TYPE : Component
    {
        return Instantiate<T_TYPE>(iResource, true);
    }


    /// <summary>
    /// 位置と回転を指定して生成（リソースをシーンの子供にする）
    /// </summary>
    public static T_TYPE Instantiate<T_TYPE>(T_TYPE iResource, Vector3 iPosition, Quaternion iRotation) where T_TYPE : Component
    {
        return Instantiate<T_TYPE>(iResource, iPosition, iRotation, true);
    }


    /// <summary>
    /// 生成（リソースをシーンの子供にするか指定）
    /// </summary>
    public static T_TYPE Instantiate<T_TYPE>(T_TYPE iResource, bool iInScene) where T_TYPE : Component
    {
        // Zero position and identity rotation, applied as local values, put the instance at its
        // parent's origin, or at the world origin when it is not parented.
        return Instantiate<T_TYPE>(iResource, Vector3.zero, Quaternion.identity, iInScene);
    }


    /// <summary>
    /// 位置と回転を指定して生成（リソースをシーンの子供にするか指定）
    /// </summary>
    public static T_TYPE Instantiate<T_TYPE>(T_TYPE iResource, Vector3 iPosition, Quaternion iRotation, bool iInScene) where T_TYPE : Component
    {
        // インスタンス生成
        T_TYPE aInstance = Object.Instantiate(iResource) as T_TYPE;

        // 生成できなかった場合は何もせず
        if (aInstance == null)
        {
            return null;
        }
        
        // インスタンスのTransform
        Transform aTransform = aInstance.GetComponent<Transform>();

        // Transform があれば
        if (aTransform != null)
        {
            // 現在のシーンの子供にする
            if (iInScene)
            {
                // Assigning parent keeps the world pose, which the two local assignments below
                // then overwrite, so iPosition and iRotation end up relative to the scene root;
                // Scene_Main's coin generator at (0, 6, 2.5) sits 6 units above that root.
                aTransform.parent = sSceneTransforms[GetCurrentScene()];
            }

            // 位置と回転を設定する
            aTransform.localPosition = iPosition;
            aTransform.localRotation = iRotation;
        }

        return aInstance;
    }


    /// <summary>
    /// 遷移先シーンへ状態を切り替える
    /// </summary>
    public void SceneTerminate()
    {
        // Moves the FSM to the scene stored by RequestScene.
        sFSM.ChangeState(GetRequestScene(), true);
    }


    /// <summary>
    /// シーン開始時にロード完了処理を行う
    /// </summary>
    public void SceneStart()
    {
        // Starts the second half of the transition, which removes the loading screen and fades the
        // new scene in.
        FinishLoading();
    }


    /// <summary>
    /// シーンを破棄するコルーチン
    /// </summary>
    public System.Collections.IEnumerator DestroyScene(Game.Scene iScene)
    {
        Transform aTransform = sSceneTransforms[iScene];

        while (aTransform.childCount > 0)
        {
            // Destroy only takes effect at the end of the frame, so the yield is what lets
            // childCount drop; without it the loop would keep destroying the same first child. The
            // result is one child removed per frame.
            GameObject.Destroy(aTransform.GetChild(0).gameObject);
            yield return null;
        }
    }


    /// <summary>
    /// フェードアウート終了時に呼ばれる
    /// </summary>
    private void OnSceneFadeOut()
    {
        // シーン遷移のロードを開始することを通知
        sFSM.Interrupt((int)FSM_INTERRUPT.START_LOADING);

        // シーン遷移 ロード開始
        StartLoading();
    }


	/// <summary>
	/// フェードイン終了時に呼ばれる
	/// </summary>
	private void OnSceneFadeIn()
	{
		// 終了ダイアログ表示可に変更
        UI_Manager.SetQuitDialogEnable(true);

        // シーン遷移が終了したことを通知
        sFSM.Interrupt((int)FSM_INTERRUPT.FINISH_FADEIN);

        // シーン遷移を終えたこと
        sIsChangeScene = false;
	}


    /// <summary>
    /// シーン遷移 ロード開始
    /// </summary>
    private void StartLoading()
    {
        // The coroutine runs on this singleton's MonoBehaviour, so it stops if this object is
        // disabled or destroyed.
        StartCoroutine(StartLoadingProcess());
    }


    /// <summary>
    /// シーン遷移 ロード開始　処理
    /// </summary>
    private System.Collections.IEnumerator StartLoadingProcess()
    {
        // Waits for the fade-out started in RequestScene to finish before the loading UI appears.
        while (EL_ScreenFade.IsFading())
        {
            yield return null;
        }

        UI_Manager.StartLoadingUI();
        // Fades back in, so the loading UI is visible while the scene changes.
        EL_ScreenFade.Fade(true);

        while (EL_ScreenFade.IsFading())
        {
            yield return null;
        }

        // The state change happens here only when the current state's handler returns 0; any other
        // value leaves the FSM where it is.
        if (sFSM.Interrupt((int)FSM_INTERRUPT.START_SCENE_CHANGE) == 0)
        {
            sFSM.ChangeState(GetRequestScene());
        }
    }


    /// <summary>
    /// シーン遷移 ロード完了
    /// </summary>
    private void FinishLoading()
    {
        // The current state is notified before the loading screen starts to go away.
        sFSM.Interrupt((int)FSM_INTERRUPT.START_FADEIN);

        StartCoroutine(FinishLoadingProcess());
    }


    /// <summary>
    /// シーン遷移 ロード完了　処理
    /// </summary>
    private System.Collections.IEnumerator FinishLoadingProcess()
    {
        while (EL_ScreenFade.IsFading())
        {
            yield return null;
        }

        // Fades out over the loading UI so it can be removed while the screen is covered.
        EL_ScreenFade.Fade(false);

        while (EL_ScreenFade.IsFading())
        {
            yield return null;
        }

        UI_Manager.FinishLoadingUI();
        // OnSceneFadeIn, the completion callback, is what finally clears sIsChangeScene.
        EL_ScreenFade.Fade(true, sGameObject, "OnSceneFadeIn");

        // Sent right after the fade-in starts, not after it ends; FINISH_FADEIN follows later from
        // OnSceneFadeIn.
        sFSM.Interrupt((int)FSM_INTERRUPT.START_UPDATE);
    }


    protected override void Initialize()
    {
        sGameObject = gameObject;

        sTransform = transform;

        sSceneTransforms = new Dictionary<Game.Scene, Transform>();
        sFSM = new EL_FSM<Game.Scene, SceneManager>();

        sRequestScene = Game.Scene.TITLE;
        sIsChangeScene = false;

        // 各シーンのTransform初期設定
        foreach (Game.Scene aScene in System.Enum.GetValues(typeof(Game.Scene)))
        {
            // Each root is a new empty GameObject named after its enum value and reset to identity
            // under this object, so scene content gets no extra offset.
            Transform aSceneTransform = new GameObject().transform;

            aSceneTransform.name = aScene.ToString();
            aSceneTransform.parent = sTransform;

            aSceneTransform.localPosition = Vector3.zero;
            aSceneTransform.localRotation = Quaternion.identity;
            aSceneTransform.localScale = Vector3.one;

            sSceneTransforms.Add(aScene, aSceneTransform);
        }

        // シーンFSM初期化
        sFSM.Initialize(this);
        // A Game.Scene value without an AddState call still gets a root above, but no state.
        sFSM.AddState(Game.Scene.TITLE,	new Scene_Title());
        sFSM.AddState(Game.Scene.MAIN,	new Scene_Main());
    }


    void Update()
    {
        // The FSM advances every frame, including during transitions, before the quit-dialog
        // check.
        sFSM.Update();

        // シーン遷移中は ゲーム終了確認ダイアログ表示も非表示にもしない
        if (IsChangeScene())
        {
            return;
        }

        // ゲーム終了 ダイアログ表示
        if (Input.GetKeyDown(KeyCode.Escape) && !UI_Manager.IsBootPurchaseDialog())
        {
            // Escape opens the quit dialog only when no transition is running and the purchase
            // dialog is not showing.
            UI_Manager.BootQuitDialog();
        }
    }
}
