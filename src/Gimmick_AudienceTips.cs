/*
 * Sprays pooled coins one at a time every few physics steps until GenerateCount coins have been
 * placed, then destroys itself. Awake builds a lottery table from per-type weights and calls
 * GetAreaPowerUpEnable(true) on the stage manager. Each firing step then picks a coin type from
 * that table. It places the coin on a curve around GenerateCenter and pushes it back toward the
 * centre and upward, scaled by a random power.
 */
using UnityEngine;

/// <summary>
/// Gimmick_AudienceTips.cs
/// </summary>
public class Gimmick_AudienceTips : MonoBehaviour
{
	public Vector3 GenerateCenter;
	public float Radius;
	
	public float PowerMin;
	public float PowerMax;
	public float ThetaRange;
	
	public int GenerateWaitStep;
	public int GenerateCount;
	
	public int[] GenerateCoinRate = new int[ 7 ];
	
	// 座標
	private Transform mTransform;
	private CoinPoolManager mCoinPoolManager;
	
	private int mFixedUpdateWait;
	private int mLastGenerateCount;
	private int[] mLottery;
	
	// Use this for initialization
	void Awake()
	{
		mFixedUpdateWait = GenerateWaitStep;
		mLastGenerateCount = GenerateCount;
		
		mCoinPoolManager = GameObject.FindWithTag( "CoinPoolManager" ).GetComponent<CoinPoolManager>( );
		StagesManager aStageManger = GameObject.FindWithTag( "StageManager" ).GetComponent<StagesManager>( );
		aStageManger.GetAreaPowerUpEnable( true );
		
		SetupGenerateCoinLotteryArray( );
	}

	
	// Update is called once per frame
	void FixedUpdate()
	{
		// Waits GenerateWaitStep physics steps between coins; with a value of 2, a coin comes on
		// every third FixedUpdate.
		if (0 < mFixedUpdateWait)
		{
			mFixedUpdateWait--;
			return;
		}
		
		mFixedUpdateWait = GenerateWaitStep;
		
		// ガチャ
		int aLotteryIndex = mLottery[ Random.Range( 0, mLottery.Length ) ];
		
		// 半円のどこか
		float aPerTheta = 2 * Mathf.PI * Random.Range( 0f, 1f );
		// The sine of a uniform angle spreads the offset over -ThetaRange to ThetaRange degrees,
		// landing more often near the ends; the z term stretches that angle by 1.6.
		float aPerDegree = this.ThetaRange * Mathf.Sin( aPerTheta );
		Vector3 aGeneratePosition = this.GenerateCenter;
		float cosValue = this.Radius * Mathf.Cos( (aPerDegree + 90f) * Mathf.Deg2Rad );
		float sinValue = this.Radius * Mathf.Sin( (aPerDegree * 1.6f + 90f) * Mathf.Deg2Rad );
		
		aGeneratePosition.x += cosValue;
		aGeneratePosition.z += sinValue;

		// 力
		Vector3 aForce = new Vector3(
			-cosValue,
			this.Radius,
			-sinValue
		);
		
		// 生成
		Transform aUseObj = mCoinPoolManager.GetObjectPool( aLotteryIndex ).GetReuseObject( );
		if (aUseObj == null)
		{
			// An empty pool skips this step without lowering the remaining count, so the coin is
			// tried again on a later step.
			return;
		}
		
		aUseObj.position = aGeneratePosition;
		aUseObj.rigidbody.AddForce( aForce * Random.Range( PowerMin, PowerMax ) );
		
		mLastGenerateCount--;
		if (mLastGenerateCount == 0)
		{
			enabled = false;
			Destroy( gameObject );
		}
	}
	

	private void SetupGenerateCoinLotteryArray( )
	{
		int aPercentTotalSummary = 0;
		for (int aColorLoopIndex = 0; aColorLoopIndex < GenerateCoinRate.Length; aColorLoopIndex++)
		{
			aPercentTotalSummary += GenerateCoinRate[ aColorLoopIndex ];
		}

		// Each type index appears as many times as its weight, so weights 3 and 1 give {0,0,0,1},
		// a 75% chance of type 0.
		mLottery = new int[ aPercentTotalSummary ];

		int aCreateTotal = 0;
		for (int aColorLoopIndex = 0; aColorLoopIndex < GenerateCoinRate.Length; aColorLoopIndex++)
		{
			int aColorCreateNum = GenerateCoinRate[ aColorLoopIndex ];
			for (int index = 0; index < aColorCreateNum; index++)
			{
				mLottery[ aCreateTotal ] = aColorLoopIndex;
				aCreateTotal++;
			}
		}
	}
}
