/*
 * Pools copies of a prefab under two child roots, one for objects in use and one for idle objects;
 * the root an object sits under is its state. Setup must run first, either from Start when
 * CreateOnAwake is set or from outside.
 */
using UnityEngine;

public class ReuseObjectPool : MonoBehaviour {
	private const int    UNIT_ALLOCATE_COUNT = 3;		//	オブジェクトプールのメモリ確保数単位
	private const string ACTIVEROOT_NAME    = "_Root_Active";	//	Active状態オブジェクトを格納するルート名の後ろに付加する名称
	private const string INACTIVEROOT_NAME  = "_Root_InActive";	//	InActive状態オブジェクトを格納するルート名の後ろに付加する名称

	public Transform ReuseObjectResource;			//	再利用オブジェクトのプレハブ
	public int       InitialGranule;				//	オブジェクトプールに最初に生成しておくオブジェクト数
	public int       GenerationLimit;				//	生成と再利用を繋げて生成できる場合でも、これで指定した確保数をオブジェクトプールが超えてオブジェクトを確保することはない
	public bool 	 CreateOnAwake = false;			//	Start時に作成する

	private Transform mTransform;
	private Transform mActiveRoot;					//	Activeオブジェクトを格納するルート				
	private Transform mInActiveRoot;				//	InActiveオブジェクトを格納するルート				
	private Transform mReuseObjectResource;			//	再利用オブジェクトのプレハブ
	private int       mInitialGranule;				//	オブジェクトプールに最初に生成しておくオブジェクト数
	private int       mGenerationLimit;				//	生成と再利用を繋げて生成できる場合でも、これで指定した確保数をオブジェクトプールが超えてオブジェクトを確保することはない

	void Start() {
		if( CreateOnAwake ) {
			Setup();
		}
	}

	/// <summary>
	/// Copies the inspector values, so later inspector edits do not change a pool that is already
	/// set up.
	/// </summary>
	public void Setup() {
		mReuseObjectResource = ReuseObjectResource;
		mInitialGranule      = InitialGranule;
		mGenerationLimit     = GenerationLimit;

		mTransform      = transform;
		mActiveRoot   = (new GameObject(mReuseObjectResource.name + ACTIVEROOT_NAME)).transform;
		mInActiveRoot = (new GameObject(mReuseObjectResource.name + INACTIVEROOT_NAME)).transform;
		mActiveRoot.parent   = mTransform;
		mInActiveRoot.parent = mTransform;

		GenerateNewObject(mInitialGranule);
	}

	public Transform GetReuseObject() {
		// With no idle object, up to three more are created; the method returns null when that
		// creates none.
		if(GetInActiveObjectCount() == 0 && GenerateNewObject(UNIT_ALLOCATE_COUNT) == 0) {
			return null;
		}

		// Takes the first idle child, activates it, moves it under the active root and lets it
		// reset itself through Recycle.
		Transform newReuseObject = mInActiveRoot.transform.GetChild(0);	
		newReuseObject.gameObject.active = true;
		
		newReuseObject.parent = mActiveRoot;
		newReuseObject.GetComponent<ReuseObject>().Recycle();
		
		return newReuseObject;
	}

	public void TrashReuseObject(Transform iObject) {
		// Objects not under this pool's active root are ignored, so returning an object twice has
		// no effect.
		if(!iObject.parent.Equals(mActiveRoot)) 
			return;

		iObject.GetComponent<ReuseObject>().Invalidate();
		iObject.gameObject.active = false;
		iObject.parent = mInActiveRoot;
	}

	private int GenerateNewObject(int iCount) {

		int managedObjectCount = GetManagedObjectCount();
		
		// Keeps the total within GenerationLimit: a limit of 10 with 9 managed and 3 requested
		// creates 1.
		int generateCount = Mathf.Min(mGenerationLimit - managedObjectCount, iCount);
		for(int cnt = 0; cnt < generateCount; cnt++) {
			Transform newInstance = (Transform)Instantiate(mReuseObjectResource);
			newInstance.name = ReuseObjectResource.name;
			newInstance.parent = mInActiveRoot.transform;
			newInstance.gameObject.active = false;
			newInstance.GetComponent<ReuseObject>().Invalidate();
		}
		return generateCount;
	}

	private int GetActiveObjectCount() {
		return mActiveRoot.transform.GetChildCount();
	}

	private int GetInActiveObjectCount() {
		return mInActiveRoot.transform.GetChildCount();
	}

	private int GetManagedObjectCount() {
		return GetActiveObjectCount() + GetInActiveObjectCount();
	}
}
