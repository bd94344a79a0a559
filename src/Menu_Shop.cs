/*
 * Lists shop items for the selected tab and starts a purchase when an item's buy button is
 * pressed. Each list entry is named SHOPITEM_PREFIX plus the item ID. OnButtonPressed strips that
 * prefix to find both the item and the product, so item IDs double as product IDs. A purchase
 * passes several checks and asks for confirmation in a yes/no dialog. The product ID waits in
 * mProductID until OnDialogFinish sends the request.
 */
using UnityEngine;

public class Menu_Shop : ELEZ_Menu {
	public UI_ScrollList ShopItemList;
	public ShopItem ShopItemResource;
	public UI_SwitchObject CoinButton;
	public UI_SwitchObject ItemButton;
	public UI_SwitchObject PowerupButton;

	private const string ICON_RESOUCE_PATH = "UIs/ItemIcons/Icon_{0:00}";
	private const int ICON_FEVER		= 0;
	private const int ICON_PRIZE		= 1;
	private const int ICON_HEAL			= 2;
	private const int ICON_PUSH			= 3;
	private const int ICON_GET			= 4;
	private const int ICON_COIN			= 6;

	#region Public Methods.
	public override void Boot(GameObject iResumeObject) {
		base.Boot(iResumeObject);

		mItemTabType = ItemTabType.COIN;
		mBuyButtonLabel = GameStrings.GetString( BUYBUTTON_KEY );
	}

	protected override void OnBootFinish() {
		CoinButton.SetState(true);
		UpdateStatus();

		base.OnBootFinish();
	}

	public override void OnButtonPressed(ELEZ_ButtonAction iButton) {
		string buttonName = iButton.name;

		if( buttonName.StartsWith( "Tab_" ) ) {
			// All tabs are switched off first; an unknown tab name leaves them all off and keeps
			// the current tab type.
			CoinButton.SetState( false );
			ItemButton.SetState( false );
			PowerupButton.SetState( false );

			switch( buttonName.Replace( "Tab_", string.Empty ) ) {
			case "Coin":
				CoinButton.SetState( true );
				mItemTabType = ItemTabType.COIN;
				break;
			case "Item":
				ItemButton.SetState( true );
				mItemTabType = ItemTabType.ITEM;
				break;
			case "PowerUp":
				PowerupButton.SetState( true );
				mItemTabType = ItemTabType.POWERUP;
				break;
			}

			UpdateStatus();
		}
		else if( buttonName.StartsWith( SHOPITEM_PREFIX ) ) {
			string productID = buttonName.Replace( SHOPITEM_PREFIX, string.Empty );

			Item item = Items.GetItem( productID );
			// An item whose effect is already active cannot be bought again.
			if( Items.IsItemEffect( item.EffectType ) ) {
				UI_Manager.BootCommonDialogOK( gameObject, GameStrings.GetString( "ItemEffectAlready" ) );
				return;
			}
			else {
				PurchaseItems( productID );
			}
		}
		else if( buttonName == "Button_Back" ) {
			Terminate();
		}
		
		base.OnButtonPressed(iButton);
	}
	#endregion

	#region Private Methods or Variables.
	private const string BUYBUTTON_KEY = "ShopBuyButton";
	public const string SHOPITEM_PREFIX = "Button_Buy_";

	private string mProductID;
	private string mBuyButtonLabel;
	private ItemTabType mItemTabType;

	private void PurchaseItems( string iProductID ) {
		// Stops when purchases are not allowed or one is already in progress, each with its own
		// message.
		if( !Products.IsPurchase() ) {
			UI_Manager.BootCommonDialogOK( gameObject, GameStrings.GetString("Menu_Shop_PurchaseLimited") );
			return;
		}

		if( Products.IsPurchaseProcess() ) {
			UI_Manager.BootCommonDialogOK( gameObject, GameStrings.GetString("Menu_Shop_PurchaseProcess") );
			return;
		}

		Product product = Products.GetProduct( iProductID );
		// An ID with no matching product ends here silently.
		if( product == null ) return;

		mProductID = iProductID;
		string message = GameStrings.GetString( "ShopBuyConfirm" );
		string formatted = string.Format( message, Items.GetItem( iProductID ).Name );

		UI_Manager.BootCommonDialogYesNo( gameObject, formatted );
	}
	
	private void OnDialogFinish(ELEZ_Dialog iDialog) {
		int result = iDialog.GetResult();

		// Only a result of 2 sends the request; other results leave mProductID set until the next
		// purchase replaces it.
		if( result == 2 ) { 
			Products.RequestPurchase( mProductID );
			mProductID = null;
		}
	}

	private void UpdateStatus() {
		// The whole list is rebuilt on each call, once at boot and on every tab change.
		ShopItemList.ClearItems( true );
		Item[] items = Items.GetItemsByItemTabType( mItemTabType );
		
		for( int i = 0; i < items.Length; i++ ) {
			ShopItem shopItem = Instantiate( ShopItemResource ) as ShopItem;
			UI_ScrollListItem scrollItem = shopItem.GetComponent<UI_ScrollListItem>();
			
			ShopItemList.AddItem( scrollItem );
			
			// This name is what OnButtonPressed later parses back into the item ID.
			shopItem.name = SHOPITEM_PREFIX + items[i].ID;
			shopItem.SetupItemInformation( items[i].Name, mBuyButtonLabel );
			
			shopItem.GetComponentInChildren<ELEZ_Button>().Setup();
			shopItem.GetComponentInChildren<ELEZ_ButtonGroup>().Setup();

			// The icon prefab is chosen by the numeric effect type, padded to two digits: effect
			// value 3 loads Icon_03.
			string iconPath = string.Format( ICON_RESOUCE_PATH, (int)items[i].EffectType );
			Transform prefab = Resources.Load( iconPath, typeof(Transform) ) as Transform;

			Transform icon = Instantiate( prefab ) as Transform;
			// Resetting the local transform below puts the icon exactly on the ItemTypeLocator
			// child.
			icon.parent = shopItem.transform.FindChild( "ItemTypeLocator" );
			icon.localPosition = Vector3.zero;
			icon.localRotation = Quaternion.identity;
			icon.localScale = Vector3.one;
		}
	}
	#endregion
}
