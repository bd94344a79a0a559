/*
 * Coin hooks for ReuseObjectPool: Recycle resets the coin's pose and motion and reactivates it,
 * and InvalidateOuter hands the coin back to its pool.
 */
using UnityEngine;

public class ReuseCoinObject : ReuseObject {
	private Transform mTransform;
	private ReuseObjectPool mBelongObjectPool;

	void Awake() {
		mTransform = transform;
	}

	public override void Recycle() {
		mTransform.localPosition = Vector3.zero;
		mTransform.localRotation = Quaternion.identity;
		mTransform.localScale    = Vector3.one;

		Rigidbody rigidbody = GetComponent<Rigidbody>();
		rigidbody.velocity        = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;

		gameObject.SetActiveRecursively(true);
		//	コモン仕様ではコインを出した瞬間には音を鳴らさないようにする。
		//	よってコモンイベント生成中にはスクリプト付加をしないようにする
		if( !Gimmick_DefaultCoin.IsDefaultCoinGenerate() ) {
			gameObject.AddComponent<CoinCollisionSound>();
		}
	}

	public override void Invalidate() {
		gameObject.SetActiveRecursively(false);
	}

	public void InvalidateOuter() {
		if(mBelongObjectPool == null) {
			// Coins sit under the pool's active root, so the pool is the grandparent; it is cached
			// after the first lookup.
			mBelongObjectPool = mTransform.parent.parent.GetComponent<ReuseObjectPool>();
		}
		mBelongObjectPool.TrashReuseObject(mTransform);
	}
}
