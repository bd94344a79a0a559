/*
 * Instantiates one pool object per prefab under this manager at Start and hands the pools out by
 * index. The coin-type constants are those indices, so they must match the order of
 * CoinPoolResources.
 */
using UnityEngine;

public class CoinPoolManager : MonoBehaviour {
	// コインタイプ
	// 必ずオブジェクトとリンクさせ、分かりやすくすること
	public const int NORMAL = 0;
	public const int GODDESS = 1;
	public const int BOMB = 2;
	public const int LION = 3;
	public const int PHANTOM = 4;
	public const int WALL = 5;
	public const int TREASURE = 6;
	public const int MAX = TREASURE;

	public Transform[] CoinPoolResources; // 生成するオブジェクトプールの配列
  private ReuseObjectPool[] mCoinPools;

  void Start() {
    mCoinPools = new ReuseObjectPool[CoinPoolResources.Length];
    for (int index = 0; index < CoinPoolResources.Length; index++) {
      Transform poolObject = (Transform)Instantiate(CoinPoolResources[index]);
      poolObject.parent = transform;
      ReuseObjectPool reuseObjectPool = poolObject.GetComponent<ReuseObjectPool>();
      mCoinPools[index] = reuseObjectPool;
      reuseObjectPool.Setup();
    }
  }

  public ReuseObjectPool GetObjectPool(int aPoolIndex) {
    // Out-of-range indices return null instead of throwing; the array is filled only in Start, so
    // callers must run after it.
    if (0 > aPoolIndex || mCoinPools.Length <= aPoolIndex) {
      return null;
    }

    return mCoinPools[aPoolIndex];
  }
}
