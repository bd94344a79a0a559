/*
 * Holds the prize table and the running counts of prizes got and sold. Initialize publishes
 * PrizeList as static data and builds an ID map, so every static lookup depends on it having run.
 * Prizes are added by lottery or by a gold ingot, which also unlock them and mark them new. Each
 * change to the counters is passed to Trophies.
 */
using UnityEngine;

public class Prizes : EL_XMLImportSingleton<Prizes> {
	public Prize[] PrizeList;

	#region Public Methods. 
	public static Prize GetPrize( int iPrizeID ) {
		// Unknown IDs return null.
		return sPrizeMap.ContainsKey( iPrizeID ) ? sPrizeMap[ iPrizeID ] : null;
	}
	
	public static Prize[] GetPrizes() {
		return sPrizes;
	}

	public static Prize[] GetPrizesBySeriesID( int iSeriesID ) {
		// Two passes, one to count and one to fill, keep the series prizes in table order.
		int seriesCount = 0;
		for( int i = 0; i < sPrizes.Length; i ++ ) {
			if( sPrizes[i].SeriesID == iSeriesID ) ++seriesCount;
		}

		Prize[] ret = new Prize[seriesCount];
		for( int i = 0, seriesIndex = 0;
			 i < sPrizes.Length && seriesIndex < seriesCount;
			 i ++ ) {
			if( sPrizes[i].SeriesID == iSeriesID ) {
				ret[seriesIndex] = sPrizes[i];
				++seriesIndex;
			}
		}

		return ret;
	}

	public static int GetPrizeTotalCount() {
		return sPrizeGetCount;
	}

	public static void SetPrizeTotalCount( int iGetCount ) {
		sPrizeGetCount = iGetCount;
	}

	public static int GetPrizeSellCount() {
		return sPrizeSellCount;
	}

	public static void SetPrizeSellCount( int iSellCount ) {
		sPrizeSellCount = iSellCount;
	}

	public static void AddPrizeSellCount( int iAddCount ) {
		sPrizeSellCount += iAddCount;
		Trophies.CheckTrophies( TrophyType.PRIZE_SELL, sPrizeSellCount );
	}

	public static int[] GetPrizeCounts() {
		// Counts are saved by table position, not ID, so SetPrizeCounts needs an array in the same
		// order and at least as long.
		int[] ret = new int[sPrizes.Length];
		
		for( int i = 0; i < sPrizes.Length; i ++ ) {
			ret[i] = sPrizes[i].GetCount();
		}
		
		return ret;
	}
	
	public static void SetPrizeCounts( int[] iCounts ) {
		for( int i = 0; i < sPrizes.Length; i ++ ) {
			sPrizes[i].SetCount( iCounts[i] );
		}
	}
	
	public static T_TYPE GetPrizeImagesSmallResource<T_TYPE>( int iPrizeID ) where T_TYPE : Object {
		// The ID is padded to two digits: prize 7 loads PrizeImageSmall_07 under PrizeImagesSmall.
		string prizeResource = string.Format( SMALLPRIZE_RESOURCE_FORMAT, iPrizeID );
		return Resources.Load( prizeResource, typeof(T_TYPE) ) as T_TYPE;
	}

	public static T_TYPE GetPrizeImagesResource<T_TYPE>( int iPrizeID ) where T_TYPE : Object {
		string prizeResource = string.Format( PRIZE_RESOURCE_FORMAT, iPrizeID );
		
		return Resources.Load( prizeResource, typeof(T_TYPE) ) as T_TYPE;
	}
	
	public static int LotteryPrize() {
		// The upper bound is exclusive, giving 1 to Length; this relies on prize IDs running from
		// 1 through the table length.
		int luckyPrizeID = Random.Range( 1, sPrizes.Length + 1 );
		
		Prize prize = GetPrize( luckyPrizeID );
		prize.AddCount(1);
		
		if( !prize.IsUnlock() ) {
			prize.SetUnlock( true );
			prize.SetNew( true );
		}

		++sPrizeGetCount;
		Trophies.CheckTrophies( TrophyType.PRIZE_COUNT, sPrizeGetCount );
		Trophies.CheckTrophies( TrophyType.PRIZE_COMPLETE, 0 );

		return luckyPrizeID;
	}

	public static void UseGoldIngot() {
		// A gold ingot gives one of every prize, so the got count rises by the table length.
		for( int i = 0; i < sPrizes.Length; i ++ ) {
			if( !sPrizes[i].IsUnlock() ) {
				sPrizes[i].SetUnlock( true );
				sPrizes[i].SetNew( true );
			}
			
			sPrizes[i].AddCount( 1 );
			++sPrizeGetCount;
		}

		Trophies.CheckTrophies( TrophyType.PRIZE_COUNT, sPrizeGetCount );
		Trophies.CheckTrophies( TrophyType.PRIZE_COMPLETE, 0 );
	}
	
	protected override void Initialize() {
		sPrizes = PrizeList;
		sPrizeMap = new EL_IDMap<int, Prize>( sPrizes );
	}
	#endregion
	
	#region Private Methods or Variables.
	public const int SERIES_COUNT = 4;
	public const int SERIES_MAX   = 8;

	private static int sPrizeSellCount = 0;
	private static int sPrizeGetCount = 0;

	private const string PRIZE_RESOURCE_FORMAT = "PrizeImages/PrizeImageLarge_{0:00}";
	private const string SMALLPRIZE_RESOURCE_FORMAT = "PrizeImagesSmall/PrizeImageSmall_{0:00}";
	
	private static Prize[] sPrizes = null;
	private static EL_IDMap<int, Prize> sPrizeMap = null;

	/// <summary>
	/// Allowed series sale sizes, matched exactly by Prize.GetBundlePrice.
	/// </summary>
	public static readonly int[] BUNDLE_COUNTS = new int[]{ 3, 5, 10 };
	#endregion
}
