/*
 * Builds one buy button per item by copying a prefab under this object, spacing the copies by a
 * fixed offset. Create destroys any buttons it made before, then fills a new array that
 * RefreshItemList will clear next time; it parents copies to mTransform, which Start caches.
 */
using UnityEngine;

public class ShopItemListMaker : MonoBehaviour {

    public Transform ShopItemResource;
    public Vector3 PositionInterval;

    private ShopItem[] mCurrentShopItemList = null;

    private Transform mTransform;

	public void Create( Item[] iItems ) {
        if( mCurrentShopItemList != null ) {
            RefreshItemList();
        }
        mCurrentShopItemList = new ShopItem[iItems.Length];
		for( int i = 0; i < iItems.Length; i++ ) {
			Transform shopItem_t = (Transform)Instantiate( ShopItemResource );
			shopItem_t.name = "Button_Buy_" + iItems[i].ID;
			shopItem_t.parent = mTransform;
            // Offsets grow linearly; with PositionInterval (0,-40,0), the third item (i = 2) sits
            // at (0,-80,0).
            shopItem_t.localPosition = ( i * PositionInterval );
			shopItem_t.localRotation = Quaternion.identity;
			shopItem_t.localScale = Vector3.one;
			ShopItem shopItem = shopItem_t.GetComponent<ShopItem>();
			shopItem.SetupItemInformation( iItems[i].Name, "Buy" );
			shopItem.GetComponentInChildren<ELEZ_Button>().Setup();
			shopItem.GetComponentInChildren<ELEZ_ButtonGroup>().Setup();
			mCurrentShopItemList[i] = shopItem;
		}
	}

    private void RefreshItemList() {
        for (int i = 0; i < mCurrentShopItemList.Length; i++) {
            ShopItem l_Child = mCurrentShopItemList[i];
            // The slot is nulled before its object is destroyed.
            mCurrentShopItemList[i] = null;
            Destroy(l_Child.gameObject);
        }
    }
    #region MonoBehaviour
    void Start () {
        mTransform = transform;
    }
	
	void Update () {
	
	}
    #endregion
}
