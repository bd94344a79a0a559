/*
 * Turns player touches into coins drawn from shared object pools, and also places bonus, tutorial
 * and chapter coins on request. Update checks the static enable flag, the touch area, the coin
 * stock and the stage state. It then either drops a coin at the touch's mirrored X in PUT mode or
 * launches one with a force in SHOOT mode. Pools come from CoinPoolManager at Start, indexed by
 * its coin-type constants, and the static enable, power-up and mode flags are shared by all
 * instances.
 */
using UnityEngine;

public class CoinGenerator : MonoBehaviour {
  /// <summary>
  /// Passed to PlayCoin.Add to take one coin from the player's stock per placed coin.
  /// </summary>
  private const int    GENERATE_COIN_ONCE   = -1;
  private const int    AUTOGODDESS_LOTTERY  = 5;
  /// <summary>
  /// Non-normal coins placed by PutCoin go to this Z instead of the generator's own.
  /// </summary>
  private const float  SPECIALCOIN_GENERATE_Z = 5.0f;
  private const string COIN_PREFIX         = "NormalCoin";
  private const float  AUTOCOIN_GENERATE_INTERVAL = 60f; // コインが自動生成される間隔

	[System.Serializable]
	public class GenerateBonus {
		public int NormaMin;
		public int NormaMax;
		public int GoddessCoinCount;
		public int SpecialCoinCount;
		public int NormalCoinCount;
	}

  public Transform[] Coins; // 生成するコインの配列
  public GenerateBonus[] BonusCounts;
  public int[]      SpecialCoinRates;   // 特別コインの抽選率
  public int[]      SpecialCoinPowerUpRates;   // 特別コインの抽選率
  public Vector3    ShootCoinGeneratePoint; // 指定発射 : 発射位置
  public Vector3    ShootVector; // 指定発射 : 発射ベクトル
  public float      ShootPower; // 指定発射 : 発射強さ
  private Menu_Main mMenuMain;
  private CoinPoolManager mCoinPoolManager;
  private StagesManager mStagesManager;
  private ReuseObjectPool[] mCoinPools; // プールマネージャーから持ってくるコインプール

  public float TouchAreaXMin = 18.875f; // 生成可能範囲(左)
  public float TouchAreaXMax = 81.125f; // 生成可能範囲(右)
  public float TouchAreaYMin = 39.5f;   // 生成可能範囲(下)
  public float TouchAreaYMax = 82.5f;   // 生成可能範囲(上)
  public float SpecialCoinWait = 6.0f; // 生成可能になるまで

  private int    mUsersCoinPool; // ユーザーが選択してる神オブジェクトを代入しておく

  // 神の生成抽選用配列
  private int[] mSpecialCoinLotteryArray;
  private int[] mSpecialCoinPowerUpLotteryArray;
  private static bool sIsPowerUp;

  public float ShootCoinWait = 0.3f;

  private static bool sCanGenerate = true;

  private static CoinGenerateMode sGenerateMode;

  public Vector3 TutorialCoinGeneratePoint = Vector3.zero;

  /// <summary>
  /// Offset from the generator where chapter 2 coins appear, before a random spread of up to 1.5
  /// units.
  /// </summary>
  private readonly Vector3 Chapter2DefaultCoins = new Vector3(0, -4, 4);

  void Start() {
    mStagesManager = GameObject.FindGameObjectWithTag("StageManager").
                                GetComponent<StagesManager>();
    mCoinPoolManager = GameObject.FindWithTag("CoinPoolManager").
                                  GetComponent<CoinPoolManager>();

    mUsersCoinPool = 0;
    // The loop bound is inclusive, filling indices 0 through MAX (6), and it relies on
    // CoinPoolManager's Start having already run.
    mCoinPools          = new ReuseObjectPool[7];
    for (int poolIndex = 0; poolIndex <= CoinPoolManager.MAX; poolIndex++) {
      mCoinPools[poolIndex] = mCoinPoolManager.GetObjectPool(poolIndex);
    }

    SwitchCoinGenerateType(CoinGenerateMode.PUT);
    mSpecialCoinLotteryArray = LotteryArray.GenerateLotteryArray(SpecialCoinRates);
    mSpecialCoinPowerUpLotteryArray = LotteryArray.GenerateLotteryArray(SpecialCoinPowerUpRates);

    // ギミック情報を取得(manager経由)
    Gimmicks.ActiveGimmick(Gimmicks.DEFAULT_COINS);

    // The flag is static, so during the tutorial touches are ignored until something calls
    // SetCanCoinGenerate(true).
    if (!Tutorial.IsFinish()) {
      sCanGenerate = false;
    }
  }

  void Update() {
    if (!sCanGenerate) { return; }

    EL_InputManager.Touch touch = new EL_InputManager.Touch();
    if(EL_InputManager.GetTouch(out touch)) {
      if (!IsTouchArea(touch.position)) return;

      // メニューが無い場合は取得する
      if (mMenuMain == null) {
        mMenuMain = UI_Manager.GetMenu<Menu_Main>("Menu_Main", false);
      }

      //コインを持ってない状態ではコインを生成しない
      if (!PlayCoin.HasCoin()) return;

      //ステージが入れ替わってる時生成しない。画面プレビュー中はコイン生成しない
      if (!IsCanGenerateCoin()) return;

      // SHOOT mode has no phase check, so a coin is launched on every frame a touch is reported,
      // and no stock is taken here.
      if (sGenerateMode == CoinGenerateMode.SHOOT) {
        float shootX = (touch.position.x - (Screen.width * 0.5f) ) / Screen.width;
        ShootCoin(shootX);
        SoundManager.Play(SE.COIN_GENERATE_PLAYER);
      } else {
        // PUT mode acts only when the finger lifts, so each tap places one coin.
        if (touch.phase != TouchPhase.Ended) { return; }

        // 生成座標を求める(画面中央を0として換算している)
        float generateX = (touch.position.x - (Screen.width * 0.5f) ) / Screen.width;
        // 最初はどのような時でもコインのストックから引く
        // ただしチュートリアル中は関係なく生成猶予
        if (Tutorial.IsFinish()) {
          PlayCoin.Add(GENERATE_COIN_ONCE);
        }

        PutCoin(generateX);
        SoundManager.Play(SE.COIN_GENERATE_PLAYER);
      }
    }
  }

  //============================================================
  void AutoRandomGenerate() {
    PutCoin(0, CoinPoolManager.NORMAL);
    PutCoin(0, CoinPoolManager.NORMAL);
  }

  // タッチ可能領域を制限するための関数
  private bool IsTouchArea(Vector2 iTouch) {
    // Percentages of the screen size make the area independent of resolution: a touch at x 500 on
    // a 1000-pixel width is 50, inside 18.875 to 81.125.
    float touchPosX = (iTouch.x / Screen.width) * 100.0f; //パーセンテージベースに変換
    float touchPosY = (iTouch.y / Screen.height) * 100.0f;

    // X座標の判定
    if (touchPosX < TouchAreaXMin || TouchAreaXMax < touchPosX) { return false; }
    // Y座標の判定
    if (touchPosY < TouchAreaYMin || TouchAreaYMax < touchPosY) { return false; }

    return true;
  }

  public void TutorialMaskCoinGenerate() {
    Transform coin = mCoinPools[CoinPoolManager.PHANTOM].GetReuseObject();
    if (coin == null) { return; }
    coin.position = TutorialCoinGeneratePoint;
    coin.rotation = transform.rotation;
  }

  public void TutorialGoddessCoinGenerate() {
    Transform coin = mCoinPools[CoinPoolManager.GODDESS].GetReuseObject();
    if (coin == null) { return; }
    coin.position = TutorialCoinGeneratePoint;
    coin.rotation = transform.rotation;
  }

  // ゲームシーン上にある設置機構
  private void PutCoin(float iGenerateX) {
    // Player-placed coins use the pool chosen by ChanageUsersCoinPool, which is 0 (NORMAL) until
    // changed.
    PutCoin(iGenerateX, mUsersCoinPool);
  }

  private void PutCoin(float iGenerateX, int iCoinType) {
    // 生成場所をこのオブジェクトの場所に置く
    Vector3 generatePoint = transform.position;
    // A tap at 75% of the width gives iGenerateX 0.25 and x = -2, so the right side of the screen
    // maps to negative world X.
    generatePoint.x = iGenerateX * -8.0f; //指定されたX座標を-8から8の範囲で掛けて代入する
    // 生成座標にコインを配置
    Transform reuseCoin = mCoinPools[iCoinType].GetReuseObject();
    // When the pool returns null, the coin is skipped.
    if (reuseCoin == null)  return;
    if (iCoinType != CoinPoolManager.NORMAL) { generatePoint.z = SPECIALCOIN_GENERATE_Z; }
    reuseCoin.position = generatePoint;
    reuseCoin.rotation = transform.rotation;
  }

  // 指定発射
  private void ShootCoin(float iShootX) {
    ShootCoin(iShootX, mUsersCoinPool);
  }

  private void ShootCoin(float iShootX, int iCoinType) {
    Vector3 generatePoint = transform.position + ShootCoinGeneratePoint;
    // Same mirrored X mapping as PutCoin; Y and Z come from the generator's position plus
    // ShootCoinGeneratePoint.
    generatePoint.x       = iShootX * -8.0f;
    Transform reuseCoin  = mCoinPools[iCoinType].GetReuseObject();
    if (reuseCoin == null) { return; }
    reuseCoin.position = generatePoint;
    reuseCoin.rotation = transform.rotation;

    // Normalizing makes ShootPower alone set the strength, whatever the length of ShootVector.
    reuseCoin.rigidbody.AddForce(ShootVector.normalized * ShootPower);
  }

  // ボーナスコイン生成
  public void BonusCoinGenerate(int iGetCoinCount) {
    if (!Tutorial.IsFinish()) { return; }
    if (!sCanGenerate) { return; }
    // The first bonus whose inclusive range holds the count wins: with ranges 0-9 and 10-19, a
    // count of 10 uses the second, and an unmatched count generates nothing.
    for (int bonusIndex = 0; bonusIndex < BonusCounts.Length; ++bonusIndex) {
      GenerateBonus bonus = BonusCounts[bonusIndex];
		  if (bonus.NormaMin <= iGetCoinCount && iGetCoinCount <= bonus.NormaMax) {
        CoinGenerate(bonus.GoddessCoinCount, bonus.SpecialCoinCount, bonus.NormalCoinCount);
        break;
      }
    }
  }

  public void CoinGenerate(int iGoddessCoin, int iSpecialCoin, int iNormalCoin) {
    for (int coinIndex = 0; coinIndex < iGoddessCoin; ++coinIndex) {
      PutCoin(0, CoinPoolManager.GODDESS);
      // All bonus coins appear at world X 0, and each plays the special generation sound, normal
      // coins included.
      SoundManager.Play(SE.COIN_GENERATE_SPECIAL);
    }
    for (int coinIndex = 0; coinIndex < iSpecialCoin; ++coinIndex) {
      int poolIndex = 0;
      if (sIsPowerUp) {
        poolIndex = Random.Range(0, mSpecialCoinPowerUpLotteryArray.Length);
        // Lottery entries are offsets from BOMB, so an entry of 1 picks pool LION (3); the integer
        // Random.Range excludes its upper bound, so only valid array indices are drawn.
        poolIndex = CoinPoolManager.BOMB + mSpecialCoinPowerUpLotteryArray[poolIndex];
      } else {
        poolIndex = Random.Range(0, mSpecialCoinLotteryArray.Length);
        poolIndex = CoinPoolManager.BOMB + mSpecialCoinLotteryArray[poolIndex];
      }
      PutCoin(0, poolIndex);
      SoundManager.Play(SE.COIN_GENERATE_SPECIAL);
    }
    for (int coinIndex = 0; coinIndex < iNormalCoin; ++coinIndex) {
      PutCoin(0, CoinPoolManager.NORMAL);
      SoundManager.Play(SE.COIN_GENERATE_SPECIAL);
    }
  }

  // チャプター2のコイン生成
  public void GenerateChapter2DefaultCoins(bool iIsGoddess) {
    Vector3 orgPos = this.transform.position;
    int poolIndex = CoinPoolManager.GODDESS;
    if (!iIsGoddess) {
        poolIndex = CoinPoolManager.BOMB + this.mSpecialCoinLotteryArray[Random.Range(0, mSpecialCoinLotteryArray.Length)];
    }
    Transform newCoin = mCoinPools[poolIndex].GetReuseObject();
    if (newCoin == null) { return; }
    // The coin lands at the generator's position plus (0, -4, 4) plus a random point on a sphere
    // of radius 1.5; its rotation is not set here.
    newCoin.position = orgPos + Chapter2DefaultCoins + (Random.onUnitSphere * 1.5f);
  }

  // コインが生成可能か判定
  private bool IsCanGenerateCoin() {
    // Coins may drop when no scripted scene is playing or a dragon versus is on, and in either
    // case only while the stage is still and reports coins allowed.
    return (!TimeTable.IsScenePlaying() ||
          this.mStagesManager.IsVersusDragon()) &&
            !this.mStagesManager.IsStageMoving() &&
            this.mStagesManager.IsCoinGeneratable();
  }

  // コインの生成条件を決める
  public void ConfigureAndStartGeneratingCoins(
                                                int iCoinType,
                                                int iCoinCount,
                                                int iGenerateInterval) {
    // Only the coin type is checked against Coins; the call otherwise just re-enables this
    // component.
    if (Coins.Length <= iCoinType) {
      Debug.LogError("That coin isn't exist");
      return;
    }
    enabled = true;
  }

  // 使用する神用のコインプールを切り替える
  public void ChanageUsersCoinPool(int iCoinPoolIndex) {
    this.mUsersCoinPool = iCoinPoolIndex;
  }

  public static void SetPowerupState(bool iEnable) {
    sIsPowerUp = iEnable;
  }

  public static void SwitchCoinGenerateType(CoinGenerateMode iNewMode) {
    sGenerateMode = iNewMode;
  }

  public static void SetCanCoinGenerate(bool iEnable) {
    sCanGenerate =  iEnable;
  }

  private void OnGameActiveChange(bool iActive) {
    // Disabling the component stops Update, so touches are ignored while the game is inactive.
    this.enabled = iActive;
  }
}
