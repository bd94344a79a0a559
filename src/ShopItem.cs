/*
 * Stores an item name and buy-button label given through SetupItemInformation and copies them to
 * the two SpriteText fields in Start, so values set after Start are not shown.
 */
using UnityEngine;

public class ShopItem : MonoBehaviour {

    public SpriteText   ItemName;
	public SpriteText	BuyButtonName;

    string				mItemName;
    string				mButtonLabel;
    
    //-------------------------------------------------------------------------
    // Use this for initialization
	void Start ()
    {
        ItemName.Text = mItemName;
        BuyButtonName.Text = mButtonLabel;
	}


	//-------------------------------------------------------------------------
    // 情報を入れる
	public void	SetupItemInformation(string iItemName, string iButtonLabel)
    {
        mItemName = iItemName;
        mButtonLabel = iButtonLabel;
    }
}
