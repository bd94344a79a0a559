/*
 * Keeps the player's coins, total coins earned and gold ingots in static fields, and refills coins
 * over time while they are below HEAL_MAX. Initialize credits coins for the time since the
 * previous quit and starts the heal timer. The Update of a component instance then heals one coin
 * per elapsed interval. Heal restarts the timer on each call.
 */
using UnityEngine;

public class PlayCoin : MonoBehaviour {
	public const int MAX = 99999;
	public const int HEAL_MAX = 200;
	public const int HEAL_SECONDS_BOOST = 5;
	public const int HEAL_SECONDS_ON	= 20;
	public const int HEAL_SECONDS_OFF	= 20;

	public const string LAST_HEAL_TIME_STAMP = "LastHealTimeStamp";

	#region Public Methods.
	public static void Initialize( System.DateTime iPreviousQuitTime ) {
		sPreviousTime = iPreviousQuitTime;

		System.TimeSpan elapsed = System.DateTime.Now - sPreviousTime;
		int DiffTime = (int)elapsed.TotalSeconds;

		// Offline refill example: 95 seconds away gives 95 / 20 = 4 coins.
		if( HEAL_SECONDS_ON <= DiffTime ) {
			Heal( Mathf.Max( DiffTime / HEAL_SECONDS_ON, 1 ) );
		}

		sIsInitialize = true;

		SetPowerupState( false );
	}
	
	public static void Set( int iCoin ) {
		// Coins stay within 0 to MAX; anything outside is cut off.
		sPlayCoin = Mathf.Clamp( iCoin, 0, MAX );
	}
	
	public static int Get() {
		return sPlayCoin;
	}

	public static void SetTotalCoin( int iTotalGetCoin ) {
		sTotalGetCoin = iTotalGetCoin;
	}

	public static int GetTotalCoin() {
		return sTotalGetCoin;
	}

	public static void SetGoldIngot( int iGoldIngot ) {
		sGoldIngot = iGoldIngot;
	}

	public static int GetGoldIngot() {
		return sGoldIngot;
	}
	
	public static bool HasCoin() {
		return sPlayCoin != 0;
	}
	
	public static int Add( int iCoin ) {
		int beforeCoin = Get();
		Set( beforeCoin + iCoin );

		// Counts the coins got: adding 50 coins raises the total by 50, spending adds nothing.
		sTotalGetCoin += Mathf.Max( Get() - beforeCoin, 0 );

		// Returns the real change after clamping: at 99990 coins, Add(20) returns 9.
		return Get() - beforeCoin;
	}

	public static int AddGoldIngot( int iGoldIngot ) {
		SetGoldIngot( iGoldIngot + sGoldIngot );
		Trophies.CheckTrophies( TrophyType.GOLD_INGOT_COUNT, sGoldIngot );
		return sGoldIngot;
	}

	public static System.DateTime GetPreviousHealTime() {
		return sPreviousTime;
	}

	public static bool IsHealing() {
		// Refill only runs below HEAL_MAX; coins above it from other sources are not reduced.
		return sPlayCoin < HEAL_MAX;
	}

	public static int GetHealRemainingSeconds() {
		if( sIsInitialize ) {
			System.TimeSpan elapsed = System.DateTime.Now - sPreviousTime;
			return sHealSeconds - (int)elapsed.TotalSeconds;
		}

		return sHealSeconds;
	}

	public static string GetHealRemainingSecondsAsString() {
		if( !sIsInitialize ) return string.Empty;
		if( !IsHealing() ) return string.Empty;
		
		return GetHealRemainingSeconds().ToString();
	}

	public static int Heal( int iCount ) {
		// The timer restarts even when nothing is added, such as at HEAL_MAX.
		sPreviousTime = System.DateTime.Now;
		if( 0 <= iCount && Get() < HEAL_MAX ) {
			// Fills at most up to HEAL_MAX: at 195 coins, Heal(10) adds 5.
			return Add( Mathf.Min( HEAL_MAX - Get(), iCount ) );
		}
		
		return 0;
	}
	#endregion
	
	#region Private Methods or Variables.
	void Update () {
		// This check also keeps sHealSeconds from being 0 in the division below, since Initialize
		// sets it through SetPowerupState.
		if( !sIsInitialize ) return;
		if( !IsHealing() ) return;

		System.TimeSpan elapsed = System.DateTime.Now - sPreviousTime;
		int DiffTime = (int)elapsed.TotalSeconds;

		if( sHealSeconds <= DiffTime ) {
			int count = Mathf.Max( DiffTime / sHealSeconds, 1 );
			Heal( count );
		}
	}

	public static void SetPowerupState( bool iEnable ) {
		sHealSeconds = ( iEnable ) ? HEAL_SECONDS_BOOST : HEAL_SECONDS_OFF;
	}

	private static int sPlayCoin;
	private static int sHealSeconds;
	private static int sTotalGetCoin;
	private static int sGoldIngot;
	private static System.DateTime sPreviousTime;

	private static bool sIsInitialize = false;
	#endregion
}
