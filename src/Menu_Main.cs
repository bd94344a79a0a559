    /*
     * Runs the main in-play menu. Each frame it polls coin, gold-stock, level, lottery and item
     * state and redraws only what changed. It also slides its button column in or out, and hides
     * the column three seconds after it is opened. Booting goes through BringIn, which seeds the
     * cached values and hides the stock and lottery icons, then OnBootFinish, which starts either
     * the daily bonus or the tutorial object. Until the tutorial is finished, presses only remove
     * the tap-here effect. After that, the tap-here effect holds coin generation until the first
     * press, which on stage 1, chapter 0 runs the StartFirstScene coroutine. Child menus other
     * than the daily bonus pause the game while they are open.
     */
    using System.Collections;
using UnityEngine;

/// <summary>
/// Builds on the ELEZ_Menu life cycle and overrides its boot, button and child-menu hooks. The
/// button column starts hidden because mIsHide is initialised to true.
/// </summary>
public class Menu_Main : ELEZ_Menu
{
    /// <summary>自動隠蔽:ステータスメニュー出現時から隠蔽開始までの秒数</summary>
    private const float AutoCloseMenu = 3.0f;

    /// <summary>コイン取得:背景を表示するコンボ数</summary>
    private const int CoinGetEffectBackGround = 10;
    /// <summary>コイン取得:パーティクルを表示するコンボ数</summary>
    private const int CoinGetEffectParticle = 20;

    /// <summary>ボタン:表示/非表示1アニメーションフレームあたりの移動ピクセル数</summary>
    private const int ButtonMovePerFrame = 12;
    /// <summary>ボタン:一番底が表示されているときのY座標</summary>
    private const int ButtonMaxPosition = 64;

    /// <summary>チュートリアル:点滅表示を出すまでの秒数</summary>
    private const float TapHereEffectWait = 3.0f;


    /// <summary>硬貨不足エフェクトの生成位置表示用</summary>
    public Transform NoCoinEffectLocator;
    /// <summary>チュートリアル点滅エフェクトの生成位置表示用</summary>
    public Transform TapHereEffectLocator;


    /// <summary>出現/隠蔽するボタンのリスト</summary>
    public Transform[] MoveButtons;
    /// <summary>下側アンカーのトランスフォーム</summary>
    public Transform Anchor_BottomCenter;
    /// <summary>左上アンカーのトランスフォーム</summary>
    public Transform Anchor_TopLeft;


    /// <summary>抽選券表示用切替ボタン</summary>
    public UI_SwitchObject[] LotteryCounter;
    /// <summary>アイテム情報表示用切替ボタン</summary>
    public UI_SwitchObject[] ItemStatus;
    /// <summary>金貨ストック表示用切替ボタン</summary>
    public UI_SwitchObject GoldIngot;
    /// <summary>保持硬貨数表示スクリプト</summary>
    public NumberAnimation CoinCount;
    /// <summary>硬貨回復残り時間表示スクリプト</summary>
    public NumberAnimation CoinWait;
    /// <summary>コンボ数表示スクリプト</summary>
    public NumberAnimation ComboCounter;
    /// <summary>背景エフェクト切り替え用</summary>
    public GameObject ComboEffectBG;
    /// <summary>パーティクルエフェクト切り替え用</summary>
    public GameObject ComboEffectParticle;
    /// <summary>レベル表示用テキスト</summary>
    public SpriteText LevelText;
    /// <summary>レベルゲージ表示用ゲージ</summary>
    public ELEZ_Gauge LevelGauge;

    /// <summary>硬貨が無い時の強調エフェクトへの参照</summary>
    private Transform mNoCoinEffect;
    /// <summary>チュートリアル中の強調エフェクトへの参照</summary>
    private Transform mTapHereEffect;
    /// <summary>強調テキストの表示に用いる文字列系コンポーネント</summary>
    private Transform mUIString;
    /// <summary>コンボ数を表示する要素のアニメーションスクリプト</summary>
    private Animation mComboCounterAnimation;
    /// <summary>隠蔽判定に用いる最終操作時刻</summary>
    private System.DateTime mLastMenuOpenTime;

    /// <summary>ボタンが隠蔽中かどうか</summary>
    private bool mIsHide = true;
    /// <summary>チュートリアル中かどうか</summary>
    private bool mIsTapHere = false;
    /// <summary>ボタンが動いている途中かどうか</summary>
    private bool mIsButtonMoving;

    /// <summary>前回取得した硬貨残量</summary>
    private int mPreviousCoinCount;
    /// <summary>前回取得した硬貨回復待ち時間</summary>
    private int mPreviousCoinWait;
    /// <summary>前回取得した抽選券の残量</summary>
    private int mCurrentLotteryCount;
    /// <summary>前回取得した金貨ストックの残量</summary>
    private int mGoldIngotCount;
    /// <summary>出現/隠蔽時の移動距離</summary>
    private readonly int[] ButtonDisplayArray = { -80, -137, -194, -251, -308, };
    /// <summary>前回取得した現在レベルの経験値残割合</summary>
    private float mCurrentExpPercentage;

    /// <summary>
    /// メニュー画面 出現時
    /// </summary>
    /// <param name="iResumeObject">処理再開先ゲームオブジェクト</param>
    protected override void BringIn(GameObject iResumeObject)
    {
        // The base bring-in runs first. The current coin count and heal wait are then cached so
        // that UpdateStatus redraws them only when they change.
        base.BringIn(iResumeObject);

        //　保持硬貨数を設定する
        mPreviousCoinCount = PlayCoin.Get();
        mPreviousCoinWait = PlayCoin.GetHealRemainingSeconds();
        //　金貨ストック数を設定する
        mGoldIngotCount = PlayCoin.GetGoldIngot();

        //　保持硬貨数と回復待ち時間を表示する
        CoinCount.SetValue(mPreviousCoinCount, true);
        // Both initial values are set with true, unlike the false used for later updates in
        // UpdateStatus.
        CoinWait.SetValue(mPreviousCoinWait, true);

        //　現在レベルを表示する
        LevelText.Text = Level.GetLevel().ToString();
        // Zero is the starting point for UpdateStatus's change check on the experience ratio; the
        // gauge itself is set directly further down.
        mCurrentExpPercentage = 0.0f;

        //　ステータスグラフィックの状態を設定する
        SetNoCoinEffect(mPreviousCoinCount == 0);

        //　コンボ数表示用アニメーターを参照する
        mComboCounterAnimation = ComboCounter.GetComponent<Animation>();
        //　コンボエフェクトの表示状態を非アクティブに設定する
        ComboEffectBG.SetActiveRecursively(false);
        // Combo effects start inactive, and only UpdateComboState turns them on. SetGoldIngot(0)
        // and SetLotteryCount(0) below likewise reset the cached counts, so the first UpdateStatus
        // shows any positive stock or tickets.
        ComboEffectParticle.SetActiveRecursively(false);

        //　保持硬貨数反映
        CoinCount.SetValue(mPreviousCoinCount, true);
        //　レベルゲージ反映
        LevelGauge.SetValue(Level.GetExpPercentage());

        //　金貨ストックは起動時に非表示にする
        SetGoldIngot(0);

        //　抽選券の残量を非表示にする
        SetLotteryCount(0);
    }

    //　初期化完了時
    protected override void OnBootFinish()
    {
        //　チュートリアルが終了している場合
        if (Tutorial.IsFinish() == true)
        {
            //　チュートリアル表示を有効にする
            SetTapHereEffect(true);
        }

        // When the tutorial is finished, the tap-here effect is created before the base boot
        // completes, so coin generation is already stopped when the menu becomes active.
        base.OnBootFinish();

        //　表示情報を更新する
        UpdateStatus();

        //　チュートリアルが終了している場合
        if (Tutorial.IsFinish() == true)
        {
            //　メニュー出現時の演出を開始する
            DailyBonuses.BootDailyBonusMenu(gameObject);
        }
        else
        {
            //　チュートリアル実行オブジェクトを取得する
            GameObject tutorial = GameObject.FindWithTag("Tutorial");
            // Without a tutorial-tagged object or its script, the method returns early and skips
            // the item timers and combo reset below.
            if (tutorial == null)
            {
                return;
            }

            //　チュートリアル実行スクリプトを取得する
            Tutorial script = tutorial.GetComponent<Tutorial>();
            if (script == null)
            {
                return;
            }

            //　チュートリアルを起動する
            script.Boot();
        }

        //　アイテムのゲーム内タイマーを有効にする
        Items.SetTimerActive(true);
        //　アイテムゲーム内カウント
        Items.LoadItemEffects();

        //　コンボ数表示を更新する
        UpdateComboState(0);
    }

    //　メニュー閉じる直後
    protected override void OnDismiss(ELEZ_Menu iMenu)
    {
        // Any child menu closing, including the daily bonus, sets the game active again.
        base.OnDismiss(iMenu);

        //　通常状態に移行する
        StagesManager.SetGameActive(true);
    }

    //　子メニュー出た直後
    protected override void OnBringIn(ELEZ_Menu iMenu)
    {
        // The daily bonus menu leaves the game running; every other child menu stops action input
        // until OnDismiss.
        base.OnBringIn(iMenu);

        //　デイリーボーナスメニューである場合
        if (iMenu.name == "Menu_DailyBonus")
        {
            //　何もしない
            return;
        }

        //　非動作状態（行動入力しない）に移行する
        StagesManager.SetGameActive(false);
    }


    /// <summary>
    /// ボタン押下時
    /// </summary>
    /// <remarks>
    /// ボタンのID名を参照し、該当する処理を行う。
    /// </remarks>
    /// <param name="iButton">押下されたボタン</param>
    public override void OnButtonPressed(ELEZ_ButtonAction iButton)
    {
        //　チュートリアル未終了時は制御しない
        if (Tutorial.IsFinish() == false)
        {
            //　対象エフェクトが表示されている場合
            if (IsTapHereEffect())
            {
                // Before the tutorial ends, a press only removes the tap-here effect if it is
                // shown, and never reaches the base handler.
                SetTapHereEffect(false);
            }
            return;
        }

        //　メニュー開閉である場合
        if (iButton.name == "MenuSwitch")
        {
            //　メニュー隠蔽状態を切り替える
            mIsHide = !mIsHide;
            // Each MenuSwitch press reverses the target state and restarts the slide from wherever
            // the buttons are, so a press mid-slide turns them around.
            mIsButtonMoving = true;

            //　表示状態になった場合
            if (mIsHide == false)
            {
                // Opening starts the three-second auto-hide timer that Update checks.
                mLastMenuOpenTime = System.DateTime.Now;
            }
        }
        //　ソフト終了である場合
        else if (iButton.name == "Button_Title")
        {
            //　ソフト終了ブーと用ダイアログを表示する
            UI_Manager.BootCommonDialogYesNo(gameObject, GameStrings.GetString("System_TitleBackMessage"));
        }
        else if (iButton.name.StartsWith("Button"))
        {
            // Other buttons open a child menu named by replacing "Button" with "Menu", so
            // "Button_Prize" would open "Menu_Prize". Button_Title is tested first and never
            // reaches this branch.
            UI_Manager.BootChildMenu(this, iButton.name.Replace("Button", "Menu"));
        }
        //　金貨ストック押された場合
        else if (iButton.name == "GoldIngot" && 0 < PlayCoin.GetGoldIngot())
        {
            //　金貨売却ダイアログを表示する
            UI_Manager.BootMenu(gameObject, "Dialog_SellGoldIngot");

            //　メインメニュー動作を非動作に設定する
            StagesManager.SetGameActive(false);
        }

        //　チュートリアル表示を解除する
        SetTapHereEffect(false);

        // Every press past the tutorial check clears the tap-here effect before the base handler
        // runs, which may resume coins and start the first-scene coroutine.
        base.OnButtonPressed(iButton);
    }

    /// <summary>
    /// ダイアログ終了
    /// </summary>
    /// <param name="iDialog">ダイアログスクリプト</param>
    private void OnDialogFinish(ELEZ_Dialog iDialog)
    {
        // Handles the result of the title-return dialog opened by Button_Title. The yes path
        // clears effects, saves, requests the title scene and then terminates this menu.
        int aResult = iDialog.GetResult();
        // Only Yes returns to title; other results leave the game running.
        if (aResult == UI_Manager.DIALOG_YES)
        {
            //　エフェクトを全て削除する
            UI_Manager.CleanEffectUI();

            //　データをセーブして
            GameData.Save(false);

            //　タイトルへ遷移する
            SceneManager.RequestScene(Game.Scene.TITLE, false);

            //　終了する
            Terminate();
        }
    }


    /// <summary>
    /// Each frame refreshes the status, then either advances the slide by one step or, while the
    /// column rests open, checks the auto-hide timeout.
    /// </summary>
    private void Update()
    {
        //　ステータス表示を更新する
        UpdateStatus();

        //　ボタンが移動中である場合
        if (mIsButtonMoving)
        {
            //　隠蔽する場合
            if (mIsHide)
            {
                // 移動距離
                int moveDistance = ButtonMovePerFrame;

                //　一番下のボタンから順に上のボタンへ重ねていく
                for (int i = MoveButtons.Length - 1; 0 <= i; i--)
                {
                    // Hiding moves buttons up 12 units per frame, starting from the bottom one at
                    // index Length-1, toward the shared hidden height of 64.
                    Vector3 buttonPosition = MoveButtons[i].localPosition;
                    // ButtonDisplayArray gives each index its shown height, so MoveButtons may
                    // have at most five entries. Clamping keeps every button between that height
                    // and 64, which makes the exact equality checks on arrival reachable.
                    buttonPosition.y = Mathf.Clamp(buttonPosition.y + moveDistance, ButtonDisplayArray[i], ButtonMaxPosition);
                    // Upper buttons wait until the button below has climbed to their shown height.
                    // The bottom button at -308 reaches only -260 after four frames, so it needs
                    // five frames to pass -251 before index 3 starts moving.
                    MoveButtons[i].localPosition = buttonPosition;

                    //　上のボタンの位置まで到達していない場合
                    if (0 < i && (buttonPosition.y < ButtonDisplayArray[i - 1]))
                    {
                        //　処理を中断する
                        break;
                    }
                }

                //　すべてのボタンが到達している場合
                if (MoveButtons[MoveButtons.Length - 1].localPosition.y == ButtonMaxPosition)
                {
                    //　演出終了
                    mIsButtonMoving = false;
                }
            }
            //　表示する場合
            else
            {
                // 移動距離
                int moveDistance = -ButtonMovePerFrame;

                //　すべてのボタンを表示位置へ移動する
                for (int i = 0; i < MoveButtons.Length; i++)
                {
                    // Showing moves all buttons down 12 units per frame together, each stopping at
                    // its own ButtonDisplayArray height. The slide ends when the bottom button
                    // reaches its entry.
                    Vector3 buttonPosition = MoveButtons[i].localPosition;
                    buttonPosition.y = Mathf.Clamp(buttonPosition.y + moveDistance, ButtonDisplayArray[i], ButtonMaxPosition);
                    MoveButtons[i].localPosition = buttonPosition;
                }

                //　一番下のボタンが到達している場合
                if (MoveButtons[MoveButtons.Length - 1].localPosition.y == ButtonDisplayArray[MoveButtons.Length - 1])
                {
                    //　演出終了
                    mIsButtonMoving = false;
                }
            }
        }
        //　ボタンが静止している場合
        else
        {
            //　表示状態数秒経過した場合
            if (mIsHide == false)
            {
                // This check runs only while the column is shown and at rest. Three seconds after
                // the last MenuSwitch open, the column starts hiding; presses on other buttons do
                // not reset this timer.
                System.TimeSpan elapsedTime = System.DateTime.Now - mLastMenuOpenTime;
                float seconds = (float)elapsedTime.TotalSeconds;

                //　3秒経過したら自動でウィンドウを閉じる
                if (AutoCloseMenu <= seconds)
                {

                    //　隠蔽状態に切り替える
                    mIsHide = true;
                    mIsButtonMoving = true;
                }
            }
        }
    }

    /// <summary>
    /// ステータス表示を更新する
    /// </summary>
    public void UpdateStatus()
    {
        //　硬貨回復残り時間を更新する
        int healTime = PlayCoin.GetHealRemainingSeconds();
        // Cached values gate every redraw so that unchanged numbers are not reset each frame. When
        // no wait text is available, the plate is turned 90 degrees about Y so it is seen edge-on
        // instead of being deactivated.
        if (healTime != mPreviousCoinWait)
        {
            //　回復待ち時間を更新する
            mPreviousCoinWait = healTime;

            //　表示待ち時間が無い場合
            if (PlayCoin.GetHealRemainingSecondsAsString() == string.Empty)
            {
                //　表示待ち時計のプレートを非表示にする
                CoinWait.transform.localRotation = Quaternion.Euler(0, 90, 0);
            }
            else
            {
                //　時間表示を更新する
                CoinWait.SetValue(mPreviousCoinWait, false);

                //　表示待ち時計のプレートを表示する
                CoinWait.transform.localRotation = Quaternion.Euler(Vector3.zero);
            }
        }

        //　保持硬貨数を取得する
        int coin = PlayCoin.Get();
        // A change in coins updates the number and adds or removes the no-coin effect, which
        // exists only at exactly 0 coins.
        if (coin != mPreviousCoinCount)
        {
            //　保持硬貨数を更新する
            mPreviousCoinCount = coin;
            CoinCount.SetValue(mPreviousCoinCount, false);

            //　硬貨不足エフェクトを更新する
            SetNoCoinEffect(mPreviousCoinCount == 0);
        }

        //　金貨ストックが変化している場合
        int goldIngot = PlayCoin.GetGoldIngot();
        if (mGoldIngotCount != goldIngot)
        {
            // SetGoldIngot also stores the new count, so this branch stays idle until the stock
            // changes again.
            SetGoldIngot(goldIngot);
        }

        //　経験値ゲージの割合を更新する
        float exp = Level.GetExpPercentage();
        // The gauge and cached ratio follow the experience ratio. The level text is checked only
        // inside this branch, so a new level is shown when the ratio changes along with it.
        if (mCurrentExpPercentage != exp)
        {
            //　経験値ゲージを更新する
            LevelGauge.SetValue(exp);
            //　経験値残割合を更新する
            mCurrentExpPercentage = exp;

            //　レベル表示を更新する
            string nextLevel = Level.GetLevel().ToString();
            if (LevelText.Text != nextLevel)
            {
                LevelText.Text = nextLevel;
            }
        }

        //　抽選ギミック所持数を取得する
        int lotteryCount = Gimmicks.GetGimmickCount(Gimmicks.GODDESS);
        // The goddess gimmick supplies the lottery count; icons below that count are lit.
        if (lotteryCount != mCurrentLotteryCount)
        {
            //　抽選券所持数を更新する
            SetLotteryCount(lotteryCount);
        }

        //　アイテムの効果残り時間を表示する
        SetItemStatus(Items.GetItemEffectTime());
    }

    /// <summary>
    /// 硬貨強調エフェクトの表示切替
    /// </summary>
    /// <param name="iEnable">表示切替</param>
    private void SetNoCoinEffect(bool iEnable)
    {
        //　表示する場合
        if (iEnable == true)
        {
            //　表示済みの場合
            if (mNoCoinEffect != null)
            {
                //　何もしない
                return;
            }

            //　硬貨不足エフェクトを表示する
            mNoCoinEffect = UI_Manager.CreateUI<Transform>(NoCoinEffectLocator, "UI_NoCoin");
            // The effect is created at NoCoinEffectLocator and moved to its local origin. The null
            // check above keeps it to at most one instance.
            mNoCoinEffect.localPosition = Vector3.zero;
        }
        // 隠蔽する場合
        else
        {
            //　表示していない場合
            if (mNoCoinEffect == null)
            {
                //　何もしない
                return;
            }

            // 隠蔽する
            Transform removeEffect = mNoCoinEffect;
            // The field is cleared before Destroy so that later calls see the effect as gone at
            // once, since Unity destroys objects at the end of the frame.
            mNoCoinEffect = null;
            Destroy(removeEffect.gameObject);
        }
    }

    /// <summary>
    /// チュートリアル点滅表示中かどうか
    /// </summary>
    public bool IsTapHereEffect()
    {
        return mIsTapHere;
    }

    /// <summary>
    /// チュートリアル点滅表示の表示切替
    /// </summary>
    /// <remarks>
    /// チュートリアル終了後は点滅エフェクトの表示がない状態の硬貨増減を行うため、
    /// 隠蔽する際は演出の起動も行う。
    /// </remarks>
    /// <param name="iEnable">表示切替</param>
    public void SetTapHereEffect(bool iEnable)
    {
        // The flag is set even when no effect is created or removed, so IsTapHereEffect reports
        // the last request.
        mIsTapHere = iEnable;

        //　表示する場合
        if (iEnable == true)
        {
            //　表示済みの場合
            if (mTapHereEffect != null)
            {
                return;
            }

            //　チュートリアル点滅エフェクトを表示する
            mTapHereEffect = UI_Manager.CreateUI<Transform>(TapHereEffectLocator, "UI_TapHere");
            // The effect is parented to this menu after creation at the locator, and its button
            // gets an ELEZ_Button so presses reach OnButtonPressed.
            mTapHereEffect.parent = transform;
            // Reparenting and then zeroing the local position places the effect at this menu's
            // origin rather than at the locator.
            mTapHereEffect.localPosition = Vector3.zero;

            //　点滅エフェクトのボタンスクリプトを設定する
            UIButton tapHereButton = mTapHereEffect.GetComponentInChildren<UIButton>();
            // Coin generation stays off from this point until a hide request arrives after the
            // tutorial is finished.
            tapHereButton.gameObject.AddComponent<ELEZ_Button>().Setup();

            //　コイン生成を停止する
            CoinGenerator.SetCanCoinGenerate(false);
        }
        // 隠蔽する場合
        else
        {
            //　チュートリアル未終了時
            if (Tutorial.IsFinish() == false)
            {
                //　そのまま隠蔽する
                Transform removeTapEffect = mTapHereEffect;
                // Before the tutorial ends, the effect is removed without resuming coin generation
                // or starting the first scene.
                mTapHereEffect = null;
                Destroy(removeTapEffect.gameObject);
                return;
            }

            //　表示していない場合
            if (mTapHereEffect == null)
            {
                //　何もしない
                return;
            }

            //　コインの生成を再開させる
            CoinGenerator.SetCanCoinGenerate(true);

            // 隠蔽する
            Transform removeEffect = mTapHereEffect;
            // Coin generation resumes before removal. On stage 1, chapter 0, the first-scene
            // sequence then stops it again while it runs.
            mTapHereEffect = null;
            Destroy(removeEffect.gameObject);

            //　最初のステージの最初の章である場合
            if (StagesManager.GetStageID() == 1 && StagesManager.GetChapterID() == 0)
            {
                StartCoroutine(StartFirstScene());
            }
        }
    }

    /// <summary>
    /// 最初のシーンを起動されるコルーチン
    /// </summary>
    /// <returns>WaitForSeconds</returns>
    IEnumerator StartFirstScene()
    {
        //　暗転ライトを有効にする
        LightUpdater.GetInstance().ChangeLightState(true, true);
        // The intro holds coin generation and the pusher, waits two seconds, then shows a
        // persistent countdown string. Its EffectTerminator is removed so that only the explicit
        // Destroy below removes it.
        LightUpdater.GetInstance().ChangeLightState(false);

        //　コインが生成されないように設定する
        CoinGenerator.SetCanCoinGenerate(false);

        //　プッシャーを動かさないように設定する
        PusherController.SetMovable(false);

        //　2秒待つ
        yield return new WaitForSeconds(2.0f);

        //　UIStringを作成する
        mUIString = UI_Manager.CreateUI<Transform>(transform, "UI_String");
        //　エフェクトの終了スクリプトを参照する
        EffectTerminator aEffect = mUIString.GetComponent<EffectTerminator>();
        //　エフェクトを削除できないようにする
        Destroy(aEffect);

        //　座標を設定する
        mUIString.localPosition = new Vector3(20.0f, 100.0f, 0.0f);

        //　数値ｽｸﾘﾌﾟﾄを取得する
        NumberAnimation aNumber = mUIString.GetComponent<NumberAnimation>();
        //　ｺﾝﾎﾞ数を10にして表示する
        aNumber.SetValue(CoinGetEffectBackGround, false);

        //　ｺﾝﾎﾞ数指標
        int aIndex = CoinGetEffectBackGround;
        // Counts down from 10 to 0 inclusive, showing 11 values one second apart, so the countdown
        // lasts about 11 seconds.
        while (0 <= aIndex)
        {
            //　エフェクトの減少量に合わせて1秒待つ
            aNumber.SetValue(aIndex, false);
            yield return new WaitForSeconds(1.0f);

            aIndex--;
        }

        //　章番号を取得して
        //　新章解放演出( UI_Chapter1 or UI_Chapter2 )を作成する
        UI_Manager.CreateUI<Transform>(ActerChanger.IsActorChange() ? "UI_Chapter2" : "UI_Chapter1");

        //　UIStringは削除する
        Destroy(mUIString.gameObject, 0.1f);

        //　2秒待つ
        yield return new WaitForSeconds(2.0f);

        // The TimeTable is taken from the object tagged StageManager. Scene "1-0" is started, then
        // the stage state is updated and coins are allowed again.
        GameObject StagesManager_Obj = GameObject.FindGameObjectWithTag("StageManager");
        TimeTable timeTable = StagesManager_Obj.GetComponent<TimeTable>();
        //　ステージ1を開始されるよう
        timeTable.StartScene("1-0");

        //　プレイ画面へ移行する
        StagesManager.UpdateStageState();

        //　コインが生成できるように設定する
        CoinGenerator.SetCanCoinGenerate(true);

        //　チュートリアルが終了したのでSEを流す
        SoundManager.Play(SE.TUTORIAL_END);

        //　ストーリー完結済みでチェンジャーがある場合
        if (GameData.IsClear() && ActerChanger.IsActorChange())
        {
            //　講習機をアクティブにする
            Gimmicks.ActiveGimmick(Gimmicks.START_CHAPTER2DEFAULT);
        }
    }

    /// <summary>
    /// 抽選券の表示残量を反映させる
    /// </summary>
    /// <param name="iCount">抽選券の残量</param>
    private void SetLotteryCount(int iCount)
    {
        // Stores the count so UpdateStatus can detect changes, then lights icon i only when i is
        // below the count. A count of 2 lights icons 0 and 1 and turns the rest off.
        mCurrentLotteryCount = iCount;
        for (int i = 0; i < LotteryCounter.Length; i++)
        {
             LotteryCounter[i].SetState(i < iCount);
        }
    }

    /// <summary>
    /// 金貨ストックの表示状態を更新する
    /// </summary>
    /// <param name="iGoldIngotCount">金貨ストック残量</param>
    private void SetGoldIngot(int iGoldIngotCount)
    {
        //　金貨ストックが0の場合
        if (iGoldIngotCount == 0)
        {
            //　金貨ストックを非表示に設定する
            GoldIngot.SetState(false);
        }
        else
        {
            //　金貨ストックを表示状態に設定する
            GoldIngot.SetState(true);

            //　金貨ストック表示ボタン内の数字を参照する
            NumberAnimation script = GoldIngot.GetComponentInChildren<NumberAnimation>();

            //　残量を設定する
            script.SetValue(iGoldIngotCount, true);
        }

        //　保持金貨ストックを反映する
        mGoldIngotCount = iGoldIngotCount;
    }

    /// <summary>
    /// アイテム効果時間の表示切替
    /// </summary>
    /// <param name="iEffectTime">アイテムの有効制限時間配列</param>
    private void SetItemStatus(float[] iEffectTime)
    {
        //　配列がnullの場合
        if (iEffectTime == null)
        {
            // A null array only logs and leaves the item displays as they were.
            Debug.Log("iEffectTime is null");
            return;
        }

        //　アイテムの種類数でループ
        for (int i = 0; i < ItemStatus.Length; i++)
        {
            //　効果時間が0の場合
            if (iEffectTime[i] == 0)
            {
                // Item i is hidden when its remaining time is exactly 0. The array needs an entry
                // for every ItemStatus slot.
                ItemStatus[i].SetState(false);
                continue;
            }

            //　有効なアイテムである場合
            ItemStatus[i].SetState(true);

            //　アイテムの効果時間を表示する
            int second = (int)iEffectTime[i];
            // Remaining time is truncated to whole seconds and shown as minutes:seconds, so 125.7
            // becomes "02:05" and 6000 becomes "100:00".
            string nextText = string.Format("{0:00}:{1:00}", second / 60, second % 60);
            SpriteText text = ItemStatus[i].GetComponentInChildren<SpriteText>();
            // The text is written only when it has changed.
            if (nextText != text.Text)
            {
                text.Text = nextText;
            }
        }
    }


    /// <summary>
    /// コンボ数を更新する
    /// </summary>
    /// <param name="iCombo">表示するコンボ数</param>
    public void UpdateComboState(int iCombo)
    {
        // The animation is fetched lazily if BringIn has not run yet. Without an Animation
        // component the call does nothing.
        if (mComboCounterAnimation == null)
        {
            mComboCounterAnimation = ComboCounter.GetComponent<Animation>();
            if (mComboCounterAnimation == null)
            {
                return;
            }
        }

        //　表示すべきコンボ数が0以外の場合
        if (iCombo != 0)
        {
            //　コンボ数表示を開始する
            mComboCounterAnimation.Play("UI_String_Open");
            // A non-zero combo replays the open animation and sets the number on every call.
            ComboCounter.SetValue(iCombo, false);

            //　コンボ数が規定値以上の場合、エフェクトを追加する
            //  背景エフェクト
            if (CoinGetEffectBackGround <= iCombo)
            {
                // Effects only switch on here and are not switched off for a smaller non-zero
                // combo. A combo of 15 shows the background but leaves the particles as they were;
                // only a combo of 0 turns both off.
                ComboEffectBG.SetActiveRecursively(true);
            }
            //　パーティクルエフェクト
            if (CoinGetEffectParticle <= iCombo)
            {
                ComboEffectParticle.SetActiveRecursively(true);
            }
        }
        // 表示すべきコンボ数が0の場合
        else
        {
            //　コンボ数表示を終了する
            mComboCounterAnimation.Play("UI_String_Close");

            //　エフェクトを全て非表示にする
            ComboEffectBG.SetActiveRecursively(false);
            ComboEffectParticle.SetActiveRecursively(false);
        }
    }
}
