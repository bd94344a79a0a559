/*
 * Runs a help menu. At boot it fills its heading and body texts from the game string table, sets
 * the BGM and sound-effect buttons from the current volumes, and places its content at the
 * ScrollYMin end. OnButtonPressed handles the back button and two-state volume toggles, then
 * passes every press on to the base menu. Each frame, Update reads the vertical drag velocity from
 * a UI_Scroll on the same object and moves the content by it, clamped to the configured range.
 */
using UnityEngine;

/// <summary>
/// ヘルプメニュー
/// </summary>
public class Menu_Help : ELEZ_Menu
{
    /// <summary>
    /// ヘルプ見出し文字列のフォーマット
    /// </summary>
    private const string HELP_TITLE_FORMAT = "HelpTitle_{0:000}";

    /// <summary>
    /// ヘルプ本文文字列のフォーマット
    /// </summary>
    private const string HELP_TEXT_FORMAT = "HelpText_{0:000}";


    /// <summary>
    /// スクロール絶対值の上限値
    /// </summary>
    public float ScrollYMax;

    /// <summary>
    /// スクロール絶対値の下限値
    /// </summary>
    public float ScrollYMin;

    /// <summary>
    /// スクロール比率
    /// </summary>
    public float ScrollRate;


    /// <summary>
    /// スクロールトランスフォームのロケーター
    /// </summary>
    public Transform ScrollLocator;


    /// <summary>
    /// SEボタンへの表示状態の切り替えをサポートした切り替えﾎﾞﾀﾝ
    /// </summary>
    public UI_SwitchObject Button_SE;

    /// <summary>
    /// BGMボタンへの表示状態の切り替えをサポートした切り替えﾎﾞﾀﾝ
    /// </summary>
    public UI_SwitchObject Button_BGM;


    /// <summary>
    /// 見出しテキスト
    /// </summary>
    public SpriteText[] HelpTitles;

    /// <summary>
    /// 本文テキスト
    /// </summary>
    public SpriteText[] HelpTexts;


    /// <summary>
    /// 初期化
    /// </summary>
    public override void Boot(GameObject iResumeObject)
    {
        // The base boot runs first, then the texts, buttons and scroll position are set.
        base.Boot(iResumeObject);

        //　見出しテキストに当該テキストをセットする
        for (int i = 0; i < HelpTitles.Length; i++)
        {
            // Keys are built from the slot index with three digits, so slot 0 reads
            // "HelpTitle_000" and slot 12 reads "HelpTitle_012". Title and text arrays are filled
            // independently and may differ in length.
            string title = GameStrings.GetString(string.Format(HELP_TITLE_FORMAT, i));
            HelpTitles[i].Text = title;
        }
        // 本文テキストに当該テキストをセットする
        for (int i = 0; i < HelpTexts.Length; i++)
        {
            string text = GameStrings.GetString(string.Format(HELP_TEXT_FORMAT, i));
            HelpTexts[i].Text = text;
        }

        // 切替ﾎﾞﾀﾝにサウンドのオンオフ状態をセットする
        Button_BGM.SetState(SoundManager.GetVolumeBGM() == 1.0);
        Button_SE.SetState(SoundManager.GetVolumeSE() == 1.0);

        // スクロールを最大値にセットする
        ScrollLocator.localPosition = new Vector3(0, ScrollYMin, 0);
    }


    /// <summary>
    /// ボタン押下処理
    /// </summary>
    /// <param name="iButton">アクションを起こしたボタンのスクリプト</param>
    public override void OnButtonPressed(ELEZ_ButtonAction iButton)
    {
        // 終了ﾎﾞﾀﾝである場合
        if (iButton.name == "Button_Back")
        {
            //　スクロールを最小値に戻す
            ScrollLocator.localPosition = new Vector3(0, ScrollYMax, 0);
            // 終了する
            Terminate();
        }
        // BGM切替ﾎﾞﾀﾝである場合
        if (iButton.name == "Button_BGM")
        {
            // BGM音量によって音量切替を行う
            if (SoundManager.GetVolumeBGM() == 1.0f)
            {
                // Full volume goes to silent, and any other volume, not only 0, goes to full, so
                // the toggle always lands on 0 or 1.
                SoundManager.SetVolumeBGM(0);
            }
            else
            {
                SoundManager.SetVolumeBGM(1);
            }

            //　切替ﾎﾞﾀﾝに音量状態をセットする
            Button_BGM.SetState(SoundManager.GetVolumeBGM() == 1.0);
        }

        // SE切替ﾎﾞﾀﾝである場合
        if (iButton.name == "Button_SE")
        {
            // SE音量によって音量切替を行う
            if (SoundManager.GetVolumeSE() == 1.0f)
            {
                // Same two-state toggle for sound effects. The button is then refreshed from the
                // sound manager's reported volume, not from the value chosen here.
                SoundManager.SetVolumeSE(0);
            }
            else
            {
                SoundManager.SetVolumeSE(1);
            }

            //　切替ﾎﾞﾀﾝに音量状態をセットする
            Button_SE.SetState(SoundManager.GetVolumeSE() == 1.0);
        }

        // 基底ボタン押下処理を呼ぶ
        base.OnButtonPressed(iButton);
    }

    /// <summary>
    /// 同じオブジェクトの UI_Scroll が読んだドラッグの速度でスクロールする
    /// </summary>
    private void Update()
    {
        // The UI_Scroll component is looked up every frame, and only its vertical velocity is
        // used.
        OnScroll(GetComponent<UI_Scroll>().GetVelocity().y);
    }

    /// <summary>
    /// スクロール処理
    /// </summary>
    /// <param name="iVelocity">スクロール速度</param>
    private void OnScroll(float iVelocity)
    {
        // Position moves by velocity times ScrollRate and is then clamped. With ScrollRate 2,
        // velocity 5, y at 95 and ScrollYMax 100, y becomes 100 rather than 105.
        Vector3 scrollPos = ScrollLocator.localPosition;
        // スクロール位置 = 速度 * スクロール比率
        scrollPos.y += iVelocity * ScrollRate;

        // スクロール位置を設定されている範囲に制限する
        scrollPos.y = Mathf.Clamp(scrollPos.y, ScrollYMin, ScrollYMax);
        // The clamped copy must be written back, because localPosition returns a Vector3 value,
        // not a reference.
        ScrollLocator.localPosition = scrollPos;
    }
}
