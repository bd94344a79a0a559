/*
 * Moves a coin-collecting trigger area along a swaying path and reacts to whatever enters it.
 * Plain coins add to the player's coins and experience, build a combo that is paid out as bonus
 * coins five seconds after the combo's first coin, and raise gimmick counts by coin name. Treasure
 * objects queue a chain of prize effects that run one after another through destroy callbacks.
 * Reaching the coin limit turns coins into a gold ingot. Some state is static and shared across
 * instances, and Awake resets it.
 */
using System;
using UnityEngine;

public class GetAreaController : MonoBehaviour
{
    public int GetAreaEffectCountMax = 5;

    public float ThetaRange = 0f;

    public float MoveSeconds = 0f;
    public float Radius = 0f;

    public Vector3 BasePosition = Vector3.zero;

    public GameObject DefaultGetArea;
    public GameObject LargeGetArea;

    public EL_ObjectLinker GetAreaEffect;

    private Animation[] mEffectsArray = null;
    private int mCurrentEffectIndex;

    private readonly Vector3 EFFECT_POSITION = new Vector3(0f, 1f, 1f);

    private Transform mTransform = null;
    private Vector3 mBasePosition = Vector3.zero;
    private float mSeconds = 0f;
    private float mTheta = 0f;

    private float mDiameter = 0f;
    private float mSemiMajorAxis;
    private float mSemiMinorAxis;

    private GameObject mCurrentGetArea = null;

    private const int COIN_NORMAL_VALUE = 1;
    private const int GOLD_INGOT_VALUE = 20000;

    private static bool sIsGetPrizeEffect = false;

    /// <summary>
    /// コイン取得○連コンボを表示する際の取得間隔。
    /// </summary>
    private const float CoinGetEffectInterval = 5f;

    /// <summary>
    /// 前回取得した際のコイン取得数
    /// </summary>
    private int mPreviousGetCount = 0;

    private int mCurrentGetCount = 0;

    private static int sGetPrizeCount = 0;

    /// <summary>
    /// 豊穣の女神
    /// </summary>
    private const string COINTYPE_POSTFIX_GODDESS = "Goddess";
    /// <summary>
    /// シャンデリア
    /// </summary>
    private const string COINTYPE_POSTFIX_BOMB = "Chandelier";
    /// <summary>
    /// 獅子の召喚
    /// </summary>
    private const string COINTYPE_POSTFIX_LION = "Lion";
    /// <summary>
    /// ファントムオペラ
    /// </summary>
    private const string COINTYPE_POSTFIX_PHANTOM = "Mask";
    /// <summary>
    /// 神の守護
    /// </summary>
    private const string COINTYPE_POSTFIX_WALL = "Light";
    /// <summary>
    /// 国宝
    /// </summary>
    private const string COINTYPE_TREAURE = "Treasure";

    private void Awake()
    {
        this.mTransform = this.transform;
        this.mBasePosition = this.mTransform.position;
        this.mSeconds = 0f;
        // The check works on the integer part, so any MoveSeconds below 1, such as 0.5, becomes 2.
        if ((int)this.MoveSeconds == 0)
        {
            this.MoveSeconds = 2f;
        }
        this.mDiameter = this.Radius * 2f;
        this.CreateGetArea(false);
        // 前のシーンで演出中に抜けた景品の連鎖を残さない
        sIsGetPrizeEffect = false;
        sGetPrizeCount = 0;

        // These effects are used round-robin by OnTriggerEnter, one for each object that enters
        // the area.
        this.mEffectsArray = new Animation[GetAreaEffectCountMax];
        for (int i = 0; i < GetAreaEffectCountMax; i++)
        {
            Transform lEffect = this.GetAreaEffect.Create();
            lEffect.parent = this.mTransform;
            lEffect.localPosition = EFFECT_POSITION;
            lEffect.localRotation = Quaternion.identity;
            this.mEffectsArray[i] = lEffect.GetComponent<Animation>();
            this.mEffectsArray[i].Play();
        }
    }

    private void FixedUpdate()
    {

        // 取得判定位置をプレイヤー移動分新たに算出する
        float lTheta = 360.0f * (this.mSeconds / this.MoveSeconds) * Mathf.Deg2Rad;
        float lSin = this.ThetaRange * Mathf.Sin(lTheta);
        Vector3 lPos = this.mBasePosition;

        // 取得判定の★乗算値は、実際のプレイヤーの移動量に合うように調整する
        mDiameter = Radius * 2.0f;
        // At lSin 0 the offset is x 0 and z equal to the diameter. With lSin 30, x moves by about
        // -0.5 diameter, z by about 0.67 diameter (sin 138°), and the yaw becomes -48°.
        lPos.x += (mDiameter) * Mathf.Cos((lSin + 90.0f) * Mathf.Deg2Rad);
        lPos.z += (mDiameter) * Mathf.Sin((lSin * 1.6f + 90.0f) * Mathf.Deg2Rad);
        this.mTransform.localRotation = Quaternion.Euler(new Vector3(0.0f, -lSin * 1.6f, 0.0f));

        // The rigidbody is moved with MovePosition after the offset point is converted through the
        // parent's transform.
        this.rigidbody.MovePosition(this.mTransform.parent.TransformPoint(lPos));

        this.mSeconds += Time.fixedDeltaTime;
        // Subtracting instead of resetting keeps the fraction inside [0, MoveSeconds) without
        // losing the remainder.
        while (this.mSeconds >= this.MoveSeconds)
        {
            this.mSeconds -= this.MoveSeconds;
        }

        // 判定範囲を5秒
        TimeSpan lTimeSpanCount = DateTime.Now - mLastCoinGetDateTime;
        float lElapsedSeconds = (float)lTimeSpanCount.TotalSeconds;

        // The combo display updates only on the step where the count has changed since the
        // previous step.
        if ((mCurrentGetCount != 0) && (mCurrentGetCount != mPreviousGetCount))
        {
            if (mMenuMain == null)
            {
                mMenuMain = UI_Manager.GetMenu<Menu_Main>("Menu_Main", false);
                if (mMenuMain == null)
                {
                    // Without a Menu_Main menu, this returns before mPreviousGetCount is updated.
                    // The combo and its payout wait and are tried again next step.
                    return;
                }
            }

            mMenuMain.UpdateComboState(mCurrentGetCount);
        }

        // Five seconds after the first coin of a combo, the combo is paid as bonus coins and
        // reset.
        if ((mCurrentGetCount != 0) && (CoinGetEffectInterval <= lElapsedSeconds))
        {
            if (mMenuMain == null)
            {
                mMenuMain = UI_Manager.GetMenu<Menu_Main>("Menu_Main", false);
                if (mMenuMain == null)
                {
                    return;
                }
            }

            // The combo size is passed on as the number of bonus coins. The count is reset even if
            // no coin generator is found.
            GenerateBonusCoins(mCurrentGetCount);

            mCurrentGetCount = 0;

            mMenuMain.UpdateComboState(mCurrentGetCount);
        }

        mPreviousGetCount = mCurrentGetCount;
    }

    public void OnTriggerEnter(Collider iOther)
    {
        ReuseCoinObject reuseCoin = iOther.gameObject.GetComponent<ReuseCoinObject>();

        // Starting from index 0, the first hit plays effect 1. With five effects the order is 1,
        // 2, 3, 4, 0, and then it repeats.
        this.mCurrentEffectIndex = (this.mCurrentEffectIndex + 1) % this.mEffectsArray.Length;
        this.mEffectsArray[this.mCurrentEffectIndex].Play();

        if (reuseCoin.name == COINTYPE_TREAURE)
        {
            // Each treasure adds one pending prize. Only the first starts the chain, and later
            // ones are played by EndPrizeOpenEffect.
            sGetPrizeCount++;

            if (sIsGetPrizeEffect)
            {
                return;
            }

            sIsGetPrizeEffect = true;

            StartPrizeGetEffect();

            return;
        }

        mCurrentGetCount++;

        if(mCurrentGetCount == 1)
        {
            // The combo window is measured from the first coin of the combo, not from the latest
            // one.
            mLastCoinGetDateTime = DateTime.Now;
        }

        SoundManager.Play(SE.COIN_GET);
        // The type is the name with "Coin_" removed, so "Coin_Lion" becomes "Lion" and matches the
        // lion case below.
        string lName = reuseCoin.name.Replace("Coin_", string.Empty);
        reuseCoin.InvalidateOuter();

        // This is checked before the coin is added. When the count would reach 20000, an ingot is
        // added and coins become 5000, and no experience, trophy check or gimmick count follows.
        if (GOLD_INGOT_VALUE <= PlayCoin.Get() + COIN_NORMAL_VALUE)
        {
            // The dialog appears only the first time, since the flag is stored through GameData.
            // The game is paused until OnDialogFinish.
            if (!GameData.IsCheckSecond())
            {
                UI_Manager.BootMenu(base.gameObject, "Dialog_GetGoldIngot");
                GameData.CheckSecond();

                StagesManager.SetGameActive(false);
            }

            PlayCoin.AddGoldIngot(COIN_NORMAL_VALUE);

            PlayCoin.Set(5000);

            return;
        }
        else
        {
            // Coins and experience are added only after the tutorial is finished, but the trophy
            // check below runs either way.
            if (Tutorial.IsFinish())
            {
                PlayCoin.Add(COIN_NORMAL_VALUE);
                Level.AddExp(COIN_NORMAL_VALUE);
            }

            Trophies.CheckTrophies(TrophyType.COIN_COUNT, PlayCoin.GetTotalCoin());

            switch (lName)
            {
                // 豊穣の女神 → 020カオス
                case COINTYPE_POSTFIX_GODDESS:
                    {
                        Gimmicks.AddGimmickCount(Gimmicks.GODDESS);
                        break;
                    }

                // ファントムオペラ → 021死神の行進
                case COINTYPE_POSTFIX_PHANTOM:
                    {
                        Gimmicks.AddGimmickCount(Gimmicks.PHANTOM);
                        break;
                    }

                // シャンデリア → 018ネコ
                case COINTYPE_POSTFIX_BOMB:
                    {
                        Gimmicks.AddGimmickCount(Gimmicks.CHANDELIER);
                        break;
                    }

                // 獅子の召喚 → 019ライオン
                case COINTYPE_POSTFIX_LION:
                    {
                        Gimmicks.AddGimmickCount(Gimmicks.LION);
                        break;
                    }

                // 神の守護 → 017壁
                case COINTYPE_POSTFIX_WALL:
                    {
                        Gimmicks.AddGimmickCount(Gimmicks.WALL);
                        break;
                    }
            }
        }
    }

    private void StartPrizeGetEffect()
    {
        // 女神降臨
        Transform lPrizeGetEffect = UI_Manager.CreateUI<Transform>("UI_PrizeGet");
        EffectTerminator lEffectTerminator = lPrizeGetEffect.GetComponent<EffectTerminator>();

        SoundManager.Play(SE.TREASUREBOX_GET);

        // When this effect is destroyed, the callback opens the prize. This links each stage of
        // the chain.
        lEffectTerminator.SetDestroyCallback(base.gameObject, "StartPrizeOpenEffect");
    }

    private void StartPrizeOpenEffect()
    {
        UI_PrizeGetEffect lPrizeGet;
        EffectTerminator lEffectTerminator;

        // 抽選
        int lPrizeID = Prizes.LotteryPrize();

        Transform lPrizeOpenEffect = UI_Manager.CreateUI<Transform>("UI_PrizeOpen");
        lPrizeGet = lPrizeOpenEffect.GetComponent<UI_PrizeGetEffect>();
        lEffectTerminator = lPrizeOpenEffect.GetComponent<EffectTerminator>();
        lEffectTerminator.SetDestroyCallback(base.gameObject, "EndPrizeOpenEffect");

        lPrizeGet.Setup(lPrizeID);
    }

    private void EndPrizeOpenEffect()
    {
        sGetPrizeCount--;

        // With three queued treasures, the count goes 2, 1, 0 over three opens, and only at 0 does
        // the chain end and accept a new start.
        if (sGetPrizeCount > 0)
        {
            StartPrizeGetEffect();
        }
        else
        {
            sIsGetPrizeEffect = false;
        }
    }

    /// <summary>
    /// ゴールドインゴット獲得ダイアログを閉じた際に呼び出す
    /// </summary>
    /// <param name="iDialog">The i dialog.</param>
    private void OnDialogFinish(ELEZ_Dialog iDialog)
    {
        int lResult = iDialog.GetResult();

        // On OK, another ingot is added and coins drop to 0. The game resumes whatever the result.
        if (lResult == UI_Manager.DIALOG_OK)
        {
            PlayCoin.Set(0);
            PlayCoin.AddGoldIngot(COIN_NORMAL_VALUE);
        }

        StagesManager.SetGameActive(true);
    }

    public void SetPowerupState(bool iEnable)
    {
        CreateGetArea(iEnable);
    }

    private void CreateGetArea(bool iLarge)
    {
        // Only the instance created by the previous call is destroyed, so there is at most one
        // created area at a time.
        if (mCurrentGetArea != null)
        {
            Destroy(mCurrentGetArea);
        }

        // Both templates are deactivated first, so only the chosen one stays active.
        LargeGetArea.SetActiveRecursively(false);
        DefaultGetArea.SetActiveRecursively(false);
        EL_ObjectLinker lObjectLinker;
        if (iLarge)
        {
            lObjectLinker = LargeGetArea.GetComponent<EL_ObjectLinker>();
            LargeGetArea.SetActiveRecursively(true);
        }
        else
        {
            lObjectLinker = DefaultGetArea.GetComponent<EL_ObjectLinker>();
            DefaultGetArea.SetActiveRecursively(true);
        }
        mCurrentGetArea = lObjectLinker.Create().gameObject;
    }

    private Animation mGetEffect = null;

    private Menu_Main mMenuMain = null;

    private CoinGenerator mCoinGenerator = null;

    private DateTime mLastCoinGetDateTime;

    private void GenerateBonusCoins(int iCoinCount)
    {
        // The generator is found by tag on first use and cached. If it is missing, the payout is
        // skipped silently.
        if (mCoinGenerator == null)
        {
            GameObject lObject = GameObject.FindGameObjectWithTag("CoinGenerator");
            if (lObject == null)
            {
                return;
            }

            mCoinGenerator = lObject.GetComponent<CoinGenerator>();

            if (mCoinGenerator == null)
            {
                return;
            }
        }

        mCoinGenerator.BonusCoinGenerate(iCoinCount);
    }

    private void OnGameActiveChange(bool iActive)
    {
        // Disabling the component stops FixedUpdate, which holds back both the movement and the
        // combo payout.
        enabled = iActive;
    }

    /// <summary>
    /// チュートリアル中のコイン取得制限を開始するか
    /// </summary>
    /// <param name="iIs">if set to <c>true</c> [i is].</param>
    public static void SetTutorialGetCoin(bool iIs)
    {
        sTutorialGetCoin = iIs;
    }

    /// <summary>
    /// チュートリアル中に特定の色のコインのみ取得可能とする
    /// </summary>
    private static bool sTutorialGetCoin = false;

    /// <summary>
    /// チュートリアル中かどうかを取得します。
    /// </summary>
    /// <returns><c>true</c> チュートリアル中; otherwise, <c>false</c>。</returns>
    public static bool IsTutorialGetCoin()
    {
        return sTutorialGetCoin;
    }
}
