/*
 * Every Interval+1 frames, asks the coin generator for one goddess call (true) and one special
 * call (false), each until its own count runs out. Once both have run out, it schedules its own
 * destruction one second later.
 */
using UnityEngine;

/// <summary>
/// Gimmick_DefaultSpecialCoins.cs
/// </summary>
public class Gimmick_DefaultSpecialCoins : MonoBehaviour
{
	public int GoddessCoinCount;
	public int SpecialCoinCount;
	public int Interval;
	
	private int mIntervalWait;
	private int mLastGoddessCount;
	private int mLastSpecialCount;
	
	private CoinGenerator mCoinGenerator;
	

	void Awake()
	{
		mCoinGenerator = GameObject.FindWithTag( "CoinGenerator" ).GetComponent<CoinGenerator>();
		
		mLastGoddessCount = GoddessCoinCount;
		mLastSpecialCount = SpecialCoinCount;
	}
	
	
	void Update()
	{
		// This counts frames, not seconds, so the pace follows the frame rate.
		if (0 < mIntervalWait)
		{
			mIntervalWait--;
			return;
		}
		
		mIntervalWait = Interval;
		
		if (0 < mLastGoddessCount)
		{
			mCoinGenerator.GenerateChapter2DefaultCoins( true );
			mLastGoddessCount--;
		}
		
		if (0 < mLastSpecialCount)
		{
			mCoinGenerator.GenerateChapter2DefaultCoins( false );
			mLastSpecialCount--;
		}
		else if (mLastGoddessCount <= 0)
		{
			// Destruction is scheduled once both kinds of coins have run out.
			Destroy( this.gameObject, 1 );
		}
	}
}
