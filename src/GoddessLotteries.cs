/*
 * Loads the lottery table rows from the imported LotteryList into a static string-keyed map when
 * the singleton initializes, so GetLottery can find a row by ID from anywhere. GetLottery must
 * only be called after Initialize has built the map.
 */
using System;

/// <summary>女神転生抽選テーブル</summary>
public class GoddessLotteries : EL_XMLImportSingleton<GoddessLotteries>
{
    /// <summary>抽選テーブルデータリスト</summary>
    public GoddessLottery[] LotteryList;

    /// <summary>女神転生抽選テーブルのデータリスト</summary>
    private static GoddessLottery[] sLotteries = null;

    /// <summary>抽選テーブルデータリストマップ</summary>
    private static EL_IDMap<string, GoddessLottery> sLotteryMap;

    /// <summary>女神転生抽選テーブルデータを取得する</summary>
    /// <param name="iLotteryID">抽選テーブルＩＤ</param>
    public static GoddessLottery GetLottery( string iLotteryID )
    {
        // An unknown ID returns null instead of throwing, so callers must check the result.
        return sLotteryMap.ContainsKey( iLotteryID ) ? sLotteryMap[ iLotteryID ] : null;
    }

    /// <summary>初期化</summary>
    protected override void Initialize()
    {
        sLotteries = LotteryList;
        // Each Initialize replaces the map with one built over the current list.
        sLotteryMap = new EL_IDMap<string,GoddessLottery>( sLotteries, string.Empty );
    }
}

/// <summary>女神転生抽選テーブルデータ</summary>
[System.Serializable]
public class GoddessLottery : EL_IDMapValue<string>
{
    /// <summary>ＩＤ</summary>
    public string ID;

    public int Story;

    public int Treasure;

    public int SpecialCoin;

    public int Coin;

    public int LotteryCount;

    public int LotteryMax;

    /// <summary>キー取得</summary>
    public string GetID()
    {
        // Supplies the string key the ID map stores this row under.
        return ID;
    }
}
