using UnityEngine;

/// <summary>
/// 各ToolのActionType
/// </summary>
public enum ActType
{
    /// <summary>
    /// 移動
    /// </summary>
    Translate,
    /// <summary>
    /// 回転
    /// </summary>
    Rotate,
    /// <summary>
    /// 拡縮
    /// </summary>
    Scale,
    /// <summary>
    /// モーション
    /// </summary>
    Animate,
    /// <summary>
    /// インスタンスを作る
    /// </summary>
    Load,
    /// <summary>
    /// インスタンスを削除する
    /// </summary>
    UnLoad,
    /// <summary>
    /// 次のスクリプト
    /// </summary>
    Next
}

/// オーディオファイル一覧
public enum BGM
{
    /// <summary>
    /// The order of these values is the order of the BGM list.
    /// </summary>
    NONE,
    TITLE,
    STAGE_001,
    STAGE_002,
    STAGE_003,
    STAGE_004,
    VS_DRAGON,
    STAGE_005,
    FINARE,
}

/// 報酬のタイプ
public enum BonusType {
    COIN,
    ITEM,
}

/// コイン出現方法
public enum CoinGenerateMode {
    PUT,    ///< 置く
    SHOOT,  ///< 飛ばす
}

/// アイテムのタブ種別
public enum ItemTabType
{
    COIN,
    ITEM,
    POWERUP,
}

/// <summary>
/// アイテム obj
/// </summary>
public enum ItemType
{
    FEVER,  ///< フィーバー
    PRIZE,  ///< 景品パワーアップ
    HEAL,   ///< 回復
    PUSH,   ///< プッシャー大活性化
    GET,    ///< 景品独占
    /// <summary>
    /// Values below this, 0 to 4, are time-limited powerups; COIN follows it as 6.
    /// </summary>
    ITEM_TIMELIMITTYPE_MAX = 5, //ここまでが期間限定パワーアップ
    COIN,   ///< コイン直接加算
}

/// <summary>
/// 振動用enum
/// RANDOM 	 ->　サインx,yの計算値をランダムに2倍から0.33倍くらいにして揺らす
/// SINE     ->  サインの値そのままで揺らす種別
/// </summary>
public enum QuakeType
{
    RANDOM,
    SINE
}

/// UIで使用するSE
public enum SE
{
	/// <summary>
	/// NONE stays 0 and means no sound.
	/// </summary>
	NONE,
	
	COIN_GENERATE_PLAYER,	// プレイヤー発射
	COIN_GENERATE_SPECIAL,	// 神様発射
	COIN_COLLISION,			// 激突
	COIN_GET,				// コイン獲得
	
	TREASUREBOX_GENERATE,	// 宝箱　発生
	TREASUREBOX_GET,		// 宝箱　獲得

	START_GODDESS,			// 神様スタート
	
	LEVELUP,					// F0 レベルアップ
	BONUS_4COLOR,
	LOTTERY_HIT,

    STORY,                  //夢

    TUTORIAL_END,

    CHANDELIER,

    CHANGE_STAGE,           //ステージ切り替え

    DRAGON_BATTLEHIT,       //ドラゴンVSのヒット音
}

/// <summary>
/// Explicit values from 0, in order up to MAX, which is the count and can size or bound arrays.
/// </summary>
public enum TrophyType {

    // プレイヤーのレベル
    PLAYER_LEVEL = 0,

    // コインの所持数
    COIN_COUNT,
    
    // Goldの購入数
    GOLD_INGOT_COUNT,

    // 景品の獲得数
    PRIZE_COUNT,

    // 1景品のコンテンツを全部揃えた
    PRIZE_COMPLETE,

    // 不要な景品をセルにて売却した
    PRIZE_SELL,

    // ストーリを見た
    WATCH_STORY,

    /// <summary>
    /// MAX stays last so that it equals the number of trophy types.
    /// </summary>
    MAX
}
