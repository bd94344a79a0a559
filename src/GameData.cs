/*
 * Holds the game's persistent progress in Unity PlayerPrefs and moves it in and out of the game
 * systems. Load reads every value with a default and pushes it into PlayCoin, Level,
 * StagesManager, Items, Prizes, Trophies, DailyBonuses and DragonController. Save pulls the same
 * values back and writes them under matching keys. Reset wipes PlayerPrefs, reloads the defaults
 * and saves again. A few one-way flags live in static fields; they change only in memory until the
 * next Save. When AutoSaveSpan is positive, Save also runs on a timer, on application pause and on
 * quit.
 */
using UnityEngine;
using System.Globalization;

public class GameData : EL_Singleton<GameData>
{ 
    /// <summary>
    /// バージョン管理
    /// </summary>
    public const int MAJOR_VERSION = 0;

    /// <summary>
    /// バージョン管理
    /// </summary>
    public const int MINOR_VERSION = 1;

    private const string KEY_MAJOR_VERSION = "MajorVersion";
    private const string KEY_MINOR_VERSION = "MinorVersion";
    private const string KEY_ID = "ID";
    private const string KEY_COUNT = "Count";
    private const string KEY_SELL_COUNT = "SellCount";
    private const string KEY_TOTAL_COUNT = "TotalCount";
    private const string KEY_UNLOCKED = "Unlocked";
    private const string KEY_CLEAR_RANK = "ClearRank";
    private const string KEY_CURRENT_ID = "CurrentID";
    private const string KEY_LAST_DATE = "LastDate";
    private const string KEY_LEVEL = "Level";
    private const string KEY_EXP = "Exp";
    private const string KEY_STAGE = "Stage";
    private const string KEY_CHAPTER = "Chapter";
    private const string KEY_LOTTERY = "LotteryCount";
    private const string KEY_DRAGONHP = "DragonHp";

    private const string KEY_INDEX = "Index";
    private const string KEY_REVIEWD = "IsReview";
    private const string KEY_IS_NEW = "IsNew";
    private const string KEY_ISSAVED = "IsSaved";
    private const string KEY_ISCLEAR = "IsClear";
    private const string KEY_TUTORIAL = "Tutorial";
    private const string KEY_CHECKGOLDINGOT = "IsGoldIngotCheck";
    private const string KEY_CHECK_SECOND = "IsSecondCheck";

    /// <summary>
    /// A key is a prefix joined directly to a name with no separator: the prize prefix formatted
    /// with index 3 plus "Count" gives "Prize_003_Count", and the coin prefix plus "TotalCount"
    /// gives "Gold_TotalCount".
    /// </summary>
    private const string PREFIX_COIN = "Gold_";
    private const string PREFIX_GOLDINGOT = "GoldIngot_";
    private const string PREFIX_STAGES = "ST_";
    private const string PREFIX_STAGE_FORMAT = "ST_{0:000}_";
    private const string PREFIX_ITEM_FORMAT = "IT_{0:000}_";
    private const string PREFIX_PRIZE = "Prize_{0:000}_";
    private const string PREFIX_TROPHY = "Trophy_{0:000}";
    private const string PREFIX_DAILY_BONUS = "DB_";
    private const string PREFIX_SECOND = "Second_";

    /// <summary>
    /// Seconds between automatic saves. Zero or less leaves the component disabled, so Update never
    /// runs.
    /// </summary>
    public float AutoSaveSpan = 0f;

    private float mAutoSaveSeconds = 0f;

    /// <summary>
    /// These mirror boolean keys in PlayerPrefs. Their setters below only ever set them to true,
    /// and the change reaches storage only when Save succeeds.
    /// </summary>
    private static bool sCheckSecond = false;
    private static bool sIsClear = false;
    private static bool sIsSaved = false;
    private static bool sCheckIngot = false;

    private static bool sReviewed = false;

    // ステージステータス
    private static int[] sStageIDs = null;

    /// <summary>
    /// チャプターIDs
    /// 0番:スピードステージ
    /// 1番:皇国ステージ
    /// </summary>
    private static int[] sChapterIDs = null;

    /// <summary>
    /// くじを引いた回数を格納
    /// 並び順はChapterIDsと揃える。
    /// </summary>
    private static int[] sLotteryCounts = null;

    /// <summary>
    /// ゲームデータの初期化
    /// </summary>
    protected override void Initialize()
    {
        mAutoSaveSeconds = 0f;

        Load();

        // This must follow Load, so the first automatic save comes a full span after the data has
        // been read.
        this.enabled = (AutoSaveSpan > 0f);
    }

    private void Update()
    {
        // With AutoSaveSpan 30, a save happens on the first frame where the running total reaches
        // 30. The counter then restarts at zero, so any overshoot is dropped.
        mAutoSaveSeconds += Time.deltaTime;
        if ((mAutoSaveSeconds >= AutoSaveSpan))
        {
            Save(false);
            mAutoSaveSeconds = 0f;
        }
    }

    /// <summary>
    /// データの読み込み
    /// </summary>
    public static void Load()
    {
        // 保存するか
        sIsSaved = GetBool(KEY_ISSAVED, false);
        // クリアしたか
        sIsClear = GetBool(KEY_ISCLEAR, false);
        // ゴールドインゴット取得チェック
        sCheckIngot = GetBool(KEY_CHECKGOLDINGOT, false);
        // セカンド獲得チェック
        sCheckSecond = GetBool(KEY_CHECK_SECOND, false);
        // レビュー
        sReviewed = GetBool(KEY_REVIEWD, false);

        // チュートリアルを読み込む
        Tutorial.SetFinish(GetBool(KEY_TUTORIAL, false));
        
        // Each Get call falls back to its default when the key is absent, as on a first run or
        // after Reset. A new player starts with 200 coins, 0 total coins and 0 gold ingots.
        PlayCoin.Set(GetInt(PREFIX_COIN, KEY_COUNT, 200));
        PlayCoin.SetTotalCoin(GetInt(PREFIX_COIN, KEY_TOTAL_COUNT, 0));
        // The stored date is the string written by DateTime.ToString in Save; both use the
        // invariant culture, so a change of the device's language or region does not break it.
        PlayCoin.Initialize(System.DateTime.Parse(GetString(PREFIX_COIN, KEY_LAST_DATE, System.DateTime.Now.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture));

        PlayCoin.SetGoldIngot(GetInt(PREFIX_GOLDINGOT, KEY_COUNT, 0));

        // Missing level and experience default to level 1 with 0 experience.
        Level.SetState(
                GetInt(KEY_LEVEL, 1),
                GetInt(KEY_EXP, 0)
            );

        // The arrays are created only once and then refilled in place, so later loads reuse the
        // same instances handed to StagesManager.
        if (sStageIDs == null)
        {
            sStageIDs = new int[2];
        }

        if (sChapterIDs == null)
        {
            sChapterIDs = new int[2];
        }

        if (sLotteryCounts == null)
        {
            sLotteryCounts = new int[2];
        }

        // 各IDは1からスタート
        for (int i = 0; i < 2; ++i)
        {
            // Keys are the name plus the index, such as "Stage0" and "Chapter1". Stage IDs default
            // to 1, while chapter and lottery values default to 0.
            sStageIDs[i] = GetInt(KEY_STAGE, i.ToString(), 1);
            sChapterIDs[i] = GetInt(KEY_CHAPTER, i.ToString(), 0);
            sLotteryCounts[i] = GetInt(KEY_LOTTERY, i.ToString(), 0);
        }

        StagesManager.SetStageStatus(sStageIDs, sChapterIDs, sLotteryCounts);
        
        //	アイテムデータのロードと再設定
        float[] lItemEffectTime = new float[(int)ItemType.ITEM_TIMELIMITTYPE_MAX];
        // Float keys for item times are the bare formatted prefix, such as "IT_002_". The count
        // comes from ItemType, not from Items.
        for (int i = 0; i < (int)ItemType.ITEM_TIMELIMITTYPE_MAX; i++)
        {
            string lPrefix = string.Format(PREFIX_ITEM_FORMAT, i);
            lItemEffectTime[i] = GetFloat(lPrefix, 0f);
        }
        Items.SetItemEffectTime(lItemEffectTime);

        // 景品データのロードと再設定
        Prizes.SetPrizeTotalCount(GetInt(PREFIX_PRIZE, KEY_TOTAL_COUNT, 0));
        Prizes.SetPrizeSellCount(GetInt(PREFIX_PRIZE, KEY_SELL_COUNT, 0));
        Prize[] lPrizes = Prizes.GetPrizes();
        // The loop follows the length of the array Prizes returns. Prize i uses keys like
        // "Prize_005_Unlocked", "Prize_005_Count" and "Prize_005_IsNew".
        for (int i = 0; i < lPrizes.Length; i++)
        {
            string lPrefix = string.Format(PREFIX_PRIZE, i);
            lPrizes[i].SetUnlock(GetBool(lPrefix, KEY_UNLOCKED, false));
            lPrizes[i].SetCount(GetInt(lPrefix, KEY_COUNT, 0));
            lPrizes[i].SetNew(GetBool(lPrefix, KEY_IS_NEW, false));
        }

        // トロフィーデータのロードと再設定
        Trophy[] lTrophies = Trophies.GetTrophies();
        for (int i = 0; i < lTrophies.Length; i++)
        {
            // The trophy format has no trailing underscore. The unlock flag of trophy 7 is stored
            // under "Trophy_007" itself, and its new flag under "Trophy_007IsNew".
            string lPrefix = string.Format(PREFIX_TROPHY, i);
            lTrophies[i].SetUnlock(GetBool(lPrefix, false));
            lTrophies[i].SetNew(GetBool(lPrefix, KEY_IS_NEW, false));
        }

        DailyBonuses.SetPayableBonusCount(GetInt(PREFIX_DAILY_BONUS, KEY_COUNT, 1));
        DailyBonuses.SetPayableBonusIndex(GetInt(PREFIX_DAILY_BONUS, KEY_INDEX, 0));
        string lLastBonusDate = GetString(PREFIX_DAILY_BONUS, KEY_LAST_DATE, null);
        // When the date is missing or empty, SetLastBonusDate is not called and DailyBonuses keeps
        // whatever date it already holds.
        if (lLastBonusDate != null && lLastBonusDate != string.Empty)
        {
            DailyBonuses.SetLastBonusDate(System.DateTime.Parse(lLastBonusDate, CultureInfo.InvariantCulture));
        }

        DragonController.SetDragonHP(GetInt(KEY_DRAGONHP, 200));
    }

    /// <summary>
    /// データの保存
    /// </summary>
    /// <param name="iIsForce">強制保存するか</param>
    public static void Save(bool iIsForce)
    {
        // タイトルの時は保存しない
        if (SceneManager.GetCurrentScene() == Game.Scene.TITLE)
        {
            // Nothing is written on the title scene. This covers the pause and quit handlers and
            // the auto-save timer too.
            return;
        }

        // チュートリアル未完了は保存しない
        if (!Tutorial.IsFinish()) {
            // Until the tutorial is finished, Save writes nothing, not even the saved flag.
            return;
        }

		// The flag is written as true on every completed save, so IsSaved after Load tells whether
		// any save has ever completed.
		SetBool (KEY_ISSAVED, true);
		SetBool (KEY_ISCLEAR, sIsClear);
        SetBool(KEY_CHECKGOLDINGOT, sCheckIngot);
        SetBool(KEY_CHECK_SECOND, sCheckSecond);
        SetBool(KEY_REVIEWD, sReviewed);

        // チュートリアルを保存する
        SetBool(KEY_TUTORIAL, Tutorial.IsFinish());

        SetInt(KEY_MAJOR_VERSION, GameData.MAJOR_VERSION);
        SetInt(KEY_MINOR_VERSION, GameData.MINOR_VERSION);

        SetInt(PREFIX_COIN, KEY_COUNT, PlayCoin.Get());
        SetInt(PREFIX_COIN, KEY_TOTAL_COUNT, PlayCoin.GetTotalCoin());
        // Written with the invariant culture so that Load's invariant Parse can read it back.
        SetString(PREFIX_COIN, KEY_LAST_DATE, PlayCoin.GetPreviousHealTime().ToString(CultureInfo.InvariantCulture));

        SetInt(PREFIX_GOLDINGOT, KEY_COUNT, PlayCoin.GetGoldIngot());

        SetInt(KEY_LEVEL, Level.GetLevel());
        SetInt(KEY_EXP, Level.GetExp());

        // The arrays written below are the ones Load created and passed to
        // StagesManager.SetStageStatus. Their contents at this point are what gets stored.
        StagesManager.ReadChapterState();
        // If Load has not run, these fresh arrays hold zeros, and zeros are saved for stage,
        // chapter and lottery.
        if (sStageIDs == null)
        {
            sStageIDs = new int[2];
        }

        if (sChapterIDs == null)
        {
            sChapterIDs = new int[2];
        }

        if (sLotteryCounts == null)
        {
            sLotteryCounts = new int[2];
        }

        for (int i = 0; i < 2; ++i)
        {
            SetInt(KEY_STAGE, i.ToString(), sStageIDs[i]);
            SetInt(KEY_CHAPTER, i.ToString(), sChapterIDs[i]);
            SetInt(KEY_LOTTERY, i.ToString(), sLotteryCounts[i]);
        }

        // アイテムタイム保存
        float[] lItemEffectTime = Items.GetItemEffectTime();
        // This loop follows the length of the array Items returns, while Load follows
        // ITEM_TIMELIMITTYPE_MAX. The keys line up only while the two lengths agree.
        for (int i = 0; i < lItemEffectTime.Length; i++)
        {
            string lPrefix = string.Format(PREFIX_ITEM_FORMAT, i);
            SetFloat(lPrefix, lItemEffectTime[i]);
        }

        // 景品データのセーブ
        Prize[] lPrizes = Prizes.GetPrizes();
        SetInt(PREFIX_PRIZE, KEY_TOTAL_COUNT, Prizes.GetPrizeTotalCount());
        SetInt(PREFIX_PRIZE, KEY_SELL_COUNT, Prizes.GetPrizeSellCount());
        for (int i = 0; i < lPrizes.Length; i++)
        {
            string lPrefix = string.Format(PREFIX_PRIZE, i);
            SetBool(lPrefix, KEY_UNLOCKED, lPrizes[i].IsUnlock());
            SetInt(lPrefix, KEY_COUNT, lPrizes[i].GetCount());
            SetBool(lPrefix, KEY_IS_NEW, lPrizes[i].IsNew());
        }

        // トロフィーデータのセーブ
        Trophy[] lTrophies = Trophies.GetTrophies();
        for (int i = 0; i < lTrophies.Length; i++)
        {
            string lPrefix = string.Format(PREFIX_TROPHY, i);
            SetBool(lPrefix, lTrophies[i].IsUnlock());
            SetBool(lPrefix, KEY_IS_NEW, lTrophies[i].IsNew());
        }

        // ボーナスに必要なデータの保存
        SetString(PREFIX_DAILY_BONUS, KEY_LAST_DATE, DailyBonuses.GetLastBonusDate().ToString(CultureInfo.InvariantCulture));
        SetInt(PREFIX_DAILY_BONUS, KEY_COUNT, DailyBonuses.GetPayableBonusCount());
        SetInt(PREFIX_DAILY_BONUS, KEY_INDEX, DailyBonuses.GetPayableBonusIndex());

        SetInt(KEY_DRAGONHP, DragonController.GetDragonHP());

        // Flushes the PlayerPrefs writes to storage.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// データのリセット
    /// </summary>
    public static void Reset()
    {
        // The volumes are read before the wipe and set again after Load, which carries them across
        // the reset.
        float volumeBGM = SoundManager.GetVolumeBGM();
        float volumeSE = SoundManager.GetVolumeSE();

        PlayerPrefs.DeleteAll();

        // The storage is now empty, so every system is reset to the defaults listed in Load.
        GameData.Load();

        SoundManager.SetVolumeBGM(volumeBGM);
        SoundManager.SetVolumeSE(volumeSE);

        // This Save is still subject to the title-scene and tutorial checks at its start.
        GameData.Save(true);
    }

    #region System Message

    private void OnApplicationPause(bool iIsPause)
    {
        // Saves only when the application goes to the background, not when it resumes.
        if (iIsPause)
        {
            Save(false);
        }
    }

    private void OnApplicationQuit()
    {
        Save(false);
    }

    #endregion

    #region Debug Functions

    public static void DebugStageStatus(string aHeader)
    {
        // The header is prepended with no separator, and each of the two entries ends with a
        // newline.
        string lDebugString = aHeader;

        if (sStageIDs == null)
        {
            lDebugString += "StageStatus not load yet";
            Debug.Log(lDebugString);
            return;
        }

        for (int i = 0; i < 2; ++i)
        {
            lDebugString += string.Format("Stage:{0}, Chapter:{1}, Lottery:{2}\n"
                , sStageIDs[i]
                , sChapterIDs[i]
                , sLotteryCounts[i]
                );
        }

        Debug.Log(lDebugString);
    }

    #endregion

    #region Valuable Operator
    #region SET
    /// <summary>
    /// 整数をセット
    /// </summary>
    /// <param name="iKey">キー名</param>
    /// <param name="iValue">データ</param>
    private static void SetInt(string iKey, int iValue)
    {
        PlayerPrefs.SetInt(iKey, iValue);
    }

    /// <summary>
    /// 真偽値をセット
    /// </summary>
    /// <param name="iKey">キー名</param>
    /// <param name="iValue">データ</param>
    private static void SetBool(string iKey, bool iValue)
    {
        // Booleans are stored as ints, 1 or 0.
        SetInt(iKey, iValue ? 1 : 0);
    }

    /// <summary>
    /// 浮動小数点型をセット
    /// </summary>
    /// <param name="iKey">キー名</param>
    /// <param name="iValue">データ</param>
    private static void SetFloat(string iKey, float iValue)
    {
        PlayerPrefs.SetFloat(iKey, iValue);
    }

    /// <summary>
    /// 文字列をセット
    /// </summary>
    /// <param name="iKey">キー名</param>
    /// <param name="iValue">データ</param>
    private static void SetString(string iKey, string iValue)
    {
        PlayerPrefs.SetString(iKey, iValue);
    }

    private static void SetInt(string iPrefix, string iKey, int iValue)
    {
        // The prefix and key are concatenated directly, so "ST_" plus "Count" becomes "ST_Count".
        SetInt(iPrefix + iKey, iValue);
    }

    private static void SetBool(string iPrefix, string iKey, bool iValue)
    {
        SetBool(iPrefix + iKey, iValue);
    }

    private static void SetFloat(string iPrefix, string iKey, float iValue)
    {
        SetFloat(iPrefix + iKey, iValue);
    }

    private static void SetString(string iPrefix, string iKey, string iValue)
    {
        SetString(iPrefix + iKey, iValue);
    }
    #endregion SET

    #region GET
    /// <summary>
    /// 整数を取得
    /// </summary>
    /// <param name="iKey">キー名</param>
    /// <param name="iDefault">デフォルト値</param>
    private static int GetInt(string iKey, int iDefault)
    {
        return PlayerPrefs.GetInt(iKey, iDefault);
    }

    /// <summary>
    /// 真偽値を取得
    /// </summary>
    /// <param name="iKey">キー名</param>
    /// <param name="iDefault">デフォルト値</param>
    private static bool GetBool(string iKey, bool iDefault)
    {
        // Any stored non-zero value reads as true, and a missing key returns the given default.
        return (GetInt(iKey, iDefault ? 1 : 0) != 0);
    }

    /// <summary>
    /// 浮動小数点型を取得
    /// </summary>
    /// <param name="iKey">キー名</param>
    /// <param name="iDefault">デフォルト値</param>
    private static float GetFloat(string iKey, float iDefault)
    {
        return PlayerPrefs.GetFloat(iKey, iDefault);
    }

    /// <summary>
    /// 文字列を取得
    /// </summary>
    /// <param name="iKey">キー名</param>
    /// <param name="iDefault">デフォルト値</param>
    private static string GetString(string iKey, string iDefault)
    {
        return PlayerPrefs.GetString(iKey, iDefault);
    }

    private static int GetInt(string iPrefix, string iKey, int iDefault)
    {
        return GetInt(iPrefix + iKey, iDefault);
    }

    private static bool GetBool(string iPrefix, string iKey, bool iDefault)
    {
        return GetBool(iPrefix + iKey, iDefault);
    }

    private static float GetFloat(string iPrefix, string iKey, float iDefault)
    {
        return GetFloat(iPrefix + iKey, iDefault);
    }

    private static string GetString(string iPrefix, string iKey, string iDefault)
    {
        return GetString(iPrefix + iKey, iDefault);
    }
    #endregion GET
    #endregion Valuable Operator

    #region Filed Controler

    #region IsSaved
    public static bool IsSaved()
    {
        return sIsSaved;
    }
    #endregion

    #region IsClear
    public static bool IsClear()
    {
        return sIsClear;
    }

    public static void Clear()
    {
        // Only sets the in-memory flag. PlayerPrefs gets it on the next Save that passes its
        // checks.
        sIsClear = true;
    }
    #endregion

    public static void CheckIngot()
    {
        sCheckIngot = true;
    }

    public static bool IsCheckIngot()
    {
        return sCheckIngot;
    }

    public static void CheckSecond()
    {
        sCheckSecond = true;
    }

    public static bool IsCheckSecond()
    {
        return sCheckSecond;
    }

    public static void ReviewShown ()
    {
        sReviewed = true;
    }

    public static bool IsReview()
    {
        return sReviewed;
    }

    #endregion Filed Controler
}
