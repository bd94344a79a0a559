/*
 * Builds one object pool per entry of ManagedObjectInfomations in Awake, then hands objects out
 * and takes them back by pool name. Each pool sits on its own new root GameObject and keeps its
 * objects under two child roots, one for objects in use and one for idle ones. Unlike
 * ReuseObjectPool, objects need no ReuseObject component: they are handed out as they are, and
 * their pose and motion are reset when they come back.
 */
using UnityEngine;

public class ReuseableObjectManager : MonoBehaviour {
    private const string ROOTNODE_POSTFIX      = "Root";            //  プール毎のルートノードの後置語


    [System.Serializable]
    public class ManagedObjectInformation {
        public string       Name;                 //	再利用オブジェクトプールの名称
		public GameObject   Resource;             //	再利用オブジェクトのプレハブ
		public int          InitialGranule;       //	オブジェクトプールに最初に生成しておくオブジェクト数
		public int          GenerationLimit;      //	生成と再利用を繋げて生成できる場合でも、これで指定した確保数をオブジェクトプールが超えてオブジェクトを確保することはない
    }

    public ManagedObjectInformation[]   ManagedObjectInfomations;
    /// <summary>
    /// Parallel to ManagedObjectInfomations: index i holds the root and pool built from entry i.
    /// </summary>
    private GameObject[]                mManagedObjectRootNodes;
    private ManagedObjectPool[]         mManagedObjectPools;
    private EL_IDMap<string, ManagedObjectPool> mManagedPools;

	/// <summary>
	/// A pool component added at runtime to each root; GetID returns the configured Name.
	/// </summary>
	private class ManagedObjectPool : MonoBehaviour, EL_IDMapValue<string> {
		private const int    UNIT_ALLOCATE_COUNT    = 3;                 //	オブジェクトプールのメモリ確保数単位
		private const string ACTIVEROOT_NAME       = "_Root_Active";    //	Active状態オブジェクトを格納するルート名の後ろに付加する名称
		private const string INACTIVEROOT_NAME     = "_Root_InActive";  //	InActive状態オブジェクトを格納するルート名の後ろに付加する名称

		private GameObject					mActiveRoot;                //	Activeオブジェクトを格納するルート				
		private GameObject					mInActiveRoot;              //	InActiveオブジェクトを格納するルート				
        private ManagedObjectInformation    mInformation;

		public string GetID() {
			return mInformation.Name;
		}

        public void Setup(ManagedObjectInformation iInformation) {
            mInformation = iInformation;

            // Root Node
            mActiveRoot   = new GameObject(mInformation.Name + ACTIVEROOT_NAME);
            mInActiveRoot = new GameObject(mInformation.Name + INACTIVEROOT_NAME);
            mActiveRoot.transform.parent   = transform;
            mInActiveRoot.transform.parent = transform;

            // Generation
            GenerateNewObject(mInformation.InitialGranule);
        }

        public GameObject GetManagedObject() {
            // Adds three objects when empty, within GenerationLimit, and returns null when that
            // creates none.
            if(GetInActiveObjectCount() == 0 && GenerateNewObject(UNIT_ALLOCATE_COUNT) == 0) {
            	return null;
            }

            // Nothing is reset on the way out; the object keeps the state it was given when it was
            // returned.
            Transform newReuseObject = mInActiveRoot.transform.GetChild(0);	
            newReuseObject.gameObject.active = true;

            newReuseObject.parent = mActiveRoot.transform;
            
	        return newReuseObject.gameObject;
        }

        public void TrashManagedObject(GameObject iObject) {
            // Only objects currently under this pool's active root are accepted, so an object
            // returned twice is ignored.
            if(!iObject.transform.parent.Equals(mActiveRoot.transform))
                return;

            InitializeManagedObject(iObject);
            iObject.transform.parent = mInActiveRoot.transform;
        }

        private int GenerateNewObject(int iCount) {
            int managedObjectCount = GetManagedObjectCount();
            // Uses the same cap as the standalone pool: a limit of 5 with 4 managed and 3
            // requested creates 1.
            int generateCount = Mathf.Min(mInformation.GenerationLimit - managedObjectCount, iCount);

            for(int cnt = 0; cnt < generateCount; cnt++) {
                GameObject newInstance = (GameObject)Instantiate(mInformation.Resource);
                newInstance.name = mInformation.Name;
                newInstance.transform.parent = mInActiveRoot.transform;
                newInstance.active = false;
            }
            return generateCount;
        }
    
        private void InitializeManagedObject( GameObject iObject ) {
            if( iObject == null ) {
                return;
            }

            // Deactivates the object, zeroes its local position, sets identity rotation and unit
            // scale, and stops rigidbody motion if it has a rigidbody.
            iObject.active = false;

            Transform objectTransform = iObject.transform;
            objectTransform.localPosition = Vector3.zero;
            objectTransform.localRotation = Quaternion.identity;
            objectTransform.localScale    = Vector3.one;

            Rigidbody rigidbody = iObject.rigidbody;
            if( rigidbody != null ) {
                rigidbody.velocity        = Vector3.zero;
		        rigidbody.angularVelocity = Vector3.zero;
            }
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

    void Awake() {
        GenerateManagedObjectPools();
    }
    
    /// <summary>
    /// Unknown names return null.
    /// </summary>
    public GameObject GetReuseableObject(string iManagedObjectName) {
        if(!mManagedPools.ContainsKey(iManagedObjectName))
            return null;

        return mManagedPools[iManagedObjectName].GetManagedObject();
    }

    public void TrashReuseableObject(GameObject iManagedObject) {
        if(iManagedObject == null)
            return;

        // The lookup works because copies carry their pool's Name; an object renamed after
        // creation is ignored.
        string name = iManagedObject.name;
        if(!mManagedPools.ContainsKey(name)) {
            return;
        }

        mManagedPools[name].TrashManagedObject(iManagedObject);
    }

    private void GenerateManagedObjectPools() {
        int poolCount = ManagedObjectInfomations.Length;

		mManagedObjectRootNodes = new GameObject[poolCount];
		mManagedObjectPools = new ManagedObjectPool[poolCount];
        for(int poolCnt = 0; poolCnt < poolCount; poolCnt++) {
            // The root is named Name plus "Root", e.g. "CoinRoot", and is created as a new
            // top-level object. Setup runs here, so each pool has its roots and first objects
            // before the map is built.
            GameObject rootObject = new GameObject(ManagedObjectInfomations[poolCnt].Name + ROOTNODE_POSTFIX);
            rootObject.AddComponent<ManagedObjectPool>();
            ManagedObjectPool pool = rootObject.GetComponent<ManagedObjectPool>();
            pool.Setup(ManagedObjectInfomations[poolCnt]);
            
            mManagedObjectRootNodes[poolCnt] = rootObject;
            mManagedObjectPools[poolCnt] = pool;
        }
		
		// Built after all pools exist, so lookups cover every configured entry.
		mManagedPools = new EL_IDMap<string, ManagedObjectPool>(mManagedObjectPools, string.Empty);
    }
}
