/*
 * Sprays pooled normal coins in timed batches. Awake fetches the pool, disables the component and
 * plays an intro animation, and its callback enables FixedUpdate. FixedUpdate emits a batch every
 * interval and counts the batches down; after the last one it plays an outro, whose callback
 * clears the LION flag in Gimmicks and destroys the object.
 */
using UnityEngine;

public class Gimmick_Lion : MonoBehaviour
{
	private const string ANIMATION_START	= "LionAnimation";
	private const string ANIMATION_END		= "LionAnimation_Back";
	
	public int		GenerateCoinFrameByFixedUpdate;
	public int		GenerateCoinCountPerFixedUpdate;				// 1回のFixedUpdateで何枚生成するか
	public int		GenerateCoinIntervalFixedUpdateCount;							// 1回の生成でFixedUpdateを何回挟むか
	public float	GeneratePower;									// 生成時に与える力
	public float	GenerateRadius;									// 生成時に与える力の半径
	public Vector3	GeneratePowerPosition;							// 生成時ランダムに補正する位置
	public Vector3	GeneratePositionPadding;							// オブジェクトのポジション補正
	
	private int		mPastGenerateCoinCount;
	private int		mCurrentGenerateCoinCount;
	private int		mWaitCount;
	private int		mGenerateLastCount;								// あと何回生成か
	private ReuseObjectPool	mNormalCoinPool;						// 生成引数
	
	private void Awake()
	{
		mWaitCount					= 0;
		// The number of batches left; each batch subtracts one.
		mGenerateLastCount			= GenerateCoinFrameByFixedUpdate;
		
		CoinPoolManager aCoinPoolManager	= GameObject.FindGameObjectWithTag( "CoinPoolManager" ).GetComponent< CoinPoolManager >();
		mNormalCoinPool						= aCoinPoolManager.GetObjectPool( CoinPoolManager.NORMAL );
		
		// disable self to display the effect.
		enabled						= false;

		// animation start glimmick.
		GimmickAnimation_Lion.PlayGimmickAnimation( gameObject, ActerChanger.GetAnimation( ANIMATION_START ),
													"ResumeLionAnimationStart" );
	}
	
	private void FixedUpdate()
	{
		// The counter starts at 0 and increments after the check. With an interval of 3, the first
		// batch fires on the fourth FixedUpdate and later ones every third step, since the counter
		// resets to 0 and is then incremented to 1.
		if( GenerateCoinIntervalFixedUpdateCount <= mWaitCount ){
			mWaitCount	= 0;
			mGenerateLastCount -= 1;
			
			GenerateCoinFromLion( GenerateCoinCountPerFixedUpdate );
		
			if( mGenerateLastCount == 0 ){
				// フラグをDownして終了
				enabled	= false;
				
				// animation end glimmick.
				GimmickAnimation_Lion.PlayGimmickAnimation( gameObject, ActerChanger.GetAnimation( ANIMATION_END ),
															"ResumeLionAnimationEnd" );
			}
		}
		
		mWaitCount++;
	}
	
	private void ResumeLionAnimationStart()
	{
		// resume the trigger.
		enabled	= true;
	}
	
	private void ResumeLionAnimationEnd()
	{
		Gimmicks.SetGimmickEeffectInActive( Gimmicks.LION );
		Destroy( gameObject );
	}
	
	/// <summary>
	/// A batch ends early when the pool returns null. Each coin is pushed by an explosion centred
	/// at GeneratePowerPosition plus a random offset of up to ±5 per axis, which scatters the
	/// spray.
	/// </summary>
	private void GenerateCoinFromLion(int iGenerateCount)
	{
		for( int i = 0; i < iGenerateCount; i++ ){
			Transform aCoin		= mNormalCoinPool.GetReuseObject();
			if( aCoin == null ){
				return;
			}
			
			aCoin.position		= transform.position + GeneratePositionPadding;

			Vector3 randomVector3 = new Vector3(Random.Range(-5.0f, 5.0f),
											   Random.Range(-5.0f, 5.0f),
											   Random.Range(-5.0f, 5.0f));
			aCoin.rigidbody.AddExplosionForce(GeneratePower, transform.position + GeneratePowerPosition + randomVector3, GenerateRadius);
		}
	}
}
