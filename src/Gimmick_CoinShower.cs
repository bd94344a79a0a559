/*
 * Emits pooled coins at fixed offsets from this object, one coin per offset in each burst, for
 * GenerateCoinStickStep bursts. A burst fires every GenerateInterval+1 physics steps. After the
 * last burst it sends OnGenerateTerminate, which subclasses may override and which by default
 * destroys the object. Awake caches the pool and the counters, so the fields must be set before it
 * runs.
 */
using UnityEngine;

/// <summary>
/// Gimmick_CoinShower.cs
/// </summary>
public class Gimmick_CoinShower : MonoBehaviour
{
	public Vector3[] GeneratePosition;					// 生成座標（1個1個好きに指定できる）
	
	public int GenerateInterval;						// 生成時間（FixedUpdate）
	public int GenerateCoinStickStep;					// 硬貨の生えまでの時間
	public int GenerateCoinType;						// 生成するコインの種類

	// 座標
	private Transform mTransform;
	private ReuseObjectPool mNormalCoinPool;
	
	private int mFixedUpdateWait;
	private int mGeneratePointCount;
	private int mGenerateCoinCount;
	
	
	// Use this for initialization
	protected virtual void Awake()
	{
		CoinPoolManager aCoinPoolManager = GameObject.FindGameObjectWithTag( "CoinPoolManager" ).GetComponent<CoinPoolManager>();
		mNormalCoinPool = aCoinPoolManager.GetObjectPool( GenerateCoinType );
		
		mFixedUpdateWait = GenerateInterval;
		mGenerateCoinCount = GenerateCoinStickStep;
		mGeneratePointCount = GeneratePosition.Length;
		
		mTransform = transform;
	}
	
	
	private void GenerateRandomVectors()
	{
		// Builds one random offset per step in a 6 by 3 area on the local floor plane and limits
		// the run to a single burst.
		GeneratePosition = new Vector3[ GenerateCoinStickStep ];
		
		for (int index = 0; index < GenerateCoinStickStep; index++)
		{
			GeneratePosition[ index ] = new Vector3(
				Random.Range( -3f, 3f ),
				0f,
				Random.Range( -1.5f, 1.5f )
			);
		}
		
		mGenerateCoinCount   = 1;
		mGeneratePointCount  = GeneratePosition.Length;
	}
	
	
	// Update is called once per frame
	void FixedUpdate()
	{
		if (0 < mFixedUpdateWait)
		{
			mFixedUpdateWait--;
			return;
		}
		
		mFixedUpdateWait = GenerateInterval;
		
		// 生成
		for (int index = 0; index < mGeneratePointCount; index++)
		{
			Transform aCoin = mNormalCoinPool.GetReuseObject( );
			if (aCoin == null)
			{
				// An empty pool cuts this burst short, but the burst still counts toward the
				// total.
				break;
			}
			
			// 出力位置適用、回転適用
			aCoin.position = mTransform.position + GeneratePosition[ index ];
			if (GenerateCoinType == CoinPoolManager.NORMAL)
			{
				// Only normal coins get this fixed tilt; other types keep whatever rotation the
				// pool gives them.
				aCoin.rotation = Quaternion.Euler( 15, 0, 0 );
			}
		}
		
		mGenerateCoinCount--;
		
		if (mGenerateCoinCount == 0)
		{
			// 足りなくなったら終了
			enabled = false;
			SendMessage( "OnGenerateTerminate" );
		}
	}
	
	
	protected virtual void OnGenerateTerminate()
	{
		Destroy( this.gameObject );
	}
}
