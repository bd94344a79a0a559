/*
 * On its first trigger contact, pushes every rigidbody under the coin pool root away from the
 * contact point. After ChangeWaitSeconds it takes up to GenerateCoinCount normal coins from the
 * pool and scatters them around itself with a weaker, shorter-range blast. It then reports the
 * chandelier effect inactive and destroys itself. Awake destroys the object if the tagged pool
 * root or its CoinPoolManager is not found.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Gimmick_Chandelier.cs
/// </summary>
public class Gimmick_Chandelier : MonoBehaviour
{
	public float Power;
	public float Radius;
	public Vector3 CorrectPosition;
	public float ChangeWaitSeconds;
	public int GenerateCoinCount;
	
	private CoinPoolManager mCoinPoolManager;
	private Transform mCoinRootNode;
	private bool mTriggerEnterd;
	
	// Use this for initialization
	void Awake()
	{
		mTriggerEnterd = false;
		
		GameObject aCoinPoolManagerTag = GameObject.FindGameObjectWithTag( "CoinPoolManager" );
		if (aCoinPoolManagerTag == null)
		{
			Debug.Log( "In Awake Destroy" );
			Destroy( this.gameObject );
			return;
		}
		
		mCoinRootNode = aCoinPoolManagerTag.transform;
		
		mCoinPoolManager = aCoinPoolManagerTag.GetComponent<CoinPoolManager>();
		if (mCoinPoolManager == null)
		{
			Debug.Log( "In Awake Destroy" );
			Destroy( this.gameObject );
			return;
		}
	}
	
	
	private void OnTriggerEnter( Collider iOther )
	{
		// Only the first contact acts, because the flag stays set until the object is destroyed.
		if (mTriggerEnterd)
		{
			return;
		}
		
		// CorrectPosition shifts the blast centre relative to the object that entered.
		Vector3 aContactPosition = iOther.transform.position + CorrectPosition;
		
		Rigidbody[] aRigidbodies = mCoinRootNode.GetComponentsInChildren<Rigidbody>();
		foreach (Rigidbody aRigidbody in aRigidbodies)
		{
			aRigidbody.AddExplosionForce( Power, aContactPosition, Radius );
		}
		
		mTriggerEnterd = true;
        StartCoroutine( ChangeToCoins() );
	}
	
	
	private IEnumerator ChangeToCoins()
	{
        yield return new WaitForSeconds(ChangeWaitSeconds);
		
		ReuseObjectPool aPool = mCoinPoolManager.GetObjectPool( CoinPoolManager.NORMAL );
		int aIndex = 0;
		while (aIndex < GenerateCoinCount)
		{
			Transform aCoin = aPool.GetReuseObject();
			if (aCoin == null)
			{
				// An empty pool ends the loop early, so fewer coins than GenerateCoinCount may
				// appear.
				break;
			}
			
			aCoin.position = this.transform.position + Random.insideUnitSphere;
			aCoin.GetComponent<Rigidbody>().AddExplosionForce( Power/1.2f, this.transform.position, Radius / 4f );

			aIndex++;
		}
		
		
		Gimmicks.SetGimmickEeffectInActive( Gimmicks.CHANDELIER );
		DestroyImmediate( this.gameObject );
	}
}
