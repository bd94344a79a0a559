/*
 * Drops two treasure objects after its entrance animation. Update polls until the child clip
 * stops, then disables itself so the coroutine starts only once. The coroutine waits GenerateWait
 * seconds and places two pooled treasures 0.6 either side on x, 3 ahead on z. It then clears the
 * PHANTOM flag in Gimmicks and destroys the object.
 */
using UnityEngine;
using System.Collections;

public class Gimmick_Phantom : MonoBehaviour 
{
	const string PHANTOM_ANIMTION_CLIP	= "PhantomAnimation";

	public int		GenerateGiftCount	= 3;
	public int		GenerateWaitFrame	= 3;
	public float	GenerateWait		= 0.8f;
	public Vector3	GeneratePoint;
	public float	ThetaRange;
	public float	Power;

	private Transform mTransform;
	private Transform mGeneratePoint;
	private Animation mAnimation;

	private CoinPoolManager		mCoinPoolManager;

	void Awake()
	{
		mTransform			= transform;
	}

	void Start()
	{
		// Needs a grandchild at first-child, first-child depth to use as the drop point.
		mGeneratePoint		= mTransform.GetChild(0).GetChild(0);
		mAnimation			= GetComponentInChildren<Animation>();
		mAnimation.Play();
		
		// 参照の取得
		mCoinPoolManager	= GameObject.FindWithTag( "CoinPoolManager" ).GetComponent<CoinPoolManager>();

	}

	void Update()
	{
		if( mAnimation.IsPlaying( PHANTOM_ANIMTION_CLIP ) == true ){
			return;
		}

		enabled	= false;
		GenerateGiftsProxy();
	}

	private void GenerateGiftsProxy()
	{
		StartCoroutine( GenerateGifts() );
	}

	private IEnumerator GenerateGifts()
	{
		yield return new WaitForSeconds(GenerateWait);
		
		ReuseObjectPool		aPool			= mCoinPoolManager.GetObjectPool(CoinPoolManager.TREASURE);	// getのれん
		Transform			aGiftObject		= aPool.GetReuseObject();
		// A null pool result skips that object, but the flag is still cleared and the object
		// destroyed.
		if( aGiftObject != null )
			aGiftObject.position			= mGeneratePoint.position + GeneratePoint + new Vector3(0.6f, 0, 3);
		
		aPool			= mCoinPoolManager.GetObjectPool(CoinPoolManager.TREASURE);	// getのれん
		aGiftObject		= aPool.GetReuseObject();
		if( aGiftObject != null )
			aGiftObject.position			= mGeneratePoint.position + GeneratePoint + new Vector3(-0.6f, 0, 3);
		
		if( Tutorial.IsFinish() == false )
			GetAreaController.SetTutorialGetCoin( true );
		
		Gimmicks.SetGimmickEeffectInActive( Gimmicks.PHANTOM );

		Destroy( gameObject );
	}
}
