/*
 * Tracks in-app purchase results and shows a dialog for each one. Initialize publishes the
 * inspector's ProductList, builds the product lookup, reloads any results left in PlayerPrefs and
 * hooks the four purchase-result events of EL_PurchaseManager. Each result handler queues a
 * Purchase, saves the whole queue and tries to show a dialog. OpenPurchaseDialog takes the oldest
 * entry, adds or removes coins or uses the item, saves, and opens the UI dialog. Entries wait in
 * the static queue while dialogs are not allowed or one is already open, and Update retries every
 * frame until the queue is empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

#pragma warning disable 0108

public class Products : EL_XMLImportSingleton<Products>
{
	/// <summary>
	/// Each entry's key prefix: entry 5 gives "Products_Purchase_005_", and then "ID" or "State" is
	/// appended.
	/// </summary>
	private const string FORMAT_PURCHASE_PREFIX = "Products_Purchase_{0:000}_";
	private const string KEY_PURCHASE_COUNT     = "Products_PurchaseCount";
	private const string KEY_PRODUCT_ID         = "ID";
	private const string KEY_STATE              = "State";

	private const string PURCHASE_STATE_SUCCEEDED = "Succeeded";
	private const string PURCHASE_STATE_CANCELLED = "Cancelled";
	private const string PURCHASE_STATE_REFUNDED  = "Refunded";
	private const string PURCHASE_STATE_FAILED    = "Failed";

	public Product[]    ProductList;

	private static EL_IDMap<string, Product>      sProductMap;
	/// <summary>
	/// Pending results, oldest first, copied to PlayerPrefs by Save so they survive a restart.
	/// </summary>
	private static Queue<Purchase> sPurchases;

	/// <summary>
	/// Set from outside through SetIsOpenDialog; while it is false, results stay in the queue.
	/// </summary>
	private static bool           sIsOpenDialog;

	private static Product[] sProducts = null;
	public static Product[] GetProducts() {
		return sProducts;
	}

	public static Product GetProduct(string iID) {
		return sProductMap.ContainsKey(iID) ? sProductMap[iID] : null;
	}

	public static bool IsPurchase() {
		return EL_PurchaseManager.IsPurchase();
	}

	public static bool IsPurchaseProcess() {
		return EL_PurchaseManager.IsPurchasingProcess();
	}

	public static void SetIsOpenDialog(bool iIs) {
		sIsOpenDialog = iIs;
	}

	public static bool RequestPurchase(string iProductID) {
		return EL_PurchaseManager.RequestPurchase(iProductID);
	}
	
	/// <summary>
	/// The queue must exist before Load, which fills it, and before the handlers are attached,
	/// since each handler writes to it. The manager is enabled last, so no result can arrive before
	/// every handler is in place.
	/// </summary>
	protected 	override void Initialize() {
		sProducts = this.ProductList;

		sProductMap = new EL_IDMap<string, Product>(sProducts, string.Empty);

		sPurchases = new Queue<Purchase>();

		sIsOpenDialog = false;

		Load();

		EL_PurchaseManager.PurchaseSucceededEvent = (EL_Event<string>)System.Delegate.Combine(EL_PurchaseManager.PurchaseSucceededEvent, new EL_Event<string>(OnPurchaseSucceeded));
		EL_PurchaseManager.PurchaseCancelledEvent = (EL_Event<string>)System.Delegate.Combine(EL_PurchaseManager.PurchaseCancelledEvent, new EL_Event<string>(OnPurchaseCancelled));
		EL_PurchaseManager.PurchaseRefundedEvent  = (EL_Event<string>)System.Delegate.Combine(EL_PurchaseManager.PurchaseRefundedEvent, new EL_Event<string>(OnPurchaseRefunded));
		EL_PurchaseManager.PurchaseFailedEvent    = (EL_Event<string>)System.Delegate.Combine(EL_PurchaseManager.PurchaseFailedEvent, new EL_Event<string>(OnPurchaseFailed));
		EL_PurchaseManager.RestoreTransactionSucceededEvent= (EL_Event)System.Delegate.Combine(EL_PurchaseManager.RestoreTransactionSucceededEvent, new EL_Event(OnRestoreTransactionSucceeded));
		EL_PurchaseManager.RestoreTransactionFailedEvent   = (EL_Event)System.Delegate.Combine(EL_PurchaseManager.RestoreTransactionFailedEvent, new EL_Event(OnRestoreTransactionFailed));

		EL_PurchaseManager.SetEnable(true);
	}

	void Start() {
		EL_PurchaseManager.SetPublicKey("YOUR_LICENSE_PUBLIC_KEY");
	}

	/// <summary>
	/// Only the live singleton detaches its handlers, so destroying a duplicate leaves the real
	/// instance's handlers in place. Delegate.Remove matches on target and method, so these newly
	/// built delegates remove the ones added in Initialize.
	/// </summary>
	void OnDestroy() {
		if(EL_Singleton<Products>.GetInstance() != this)
			return;
		
		EL_PurchaseManager.SetEnable(false);
		EL_PurchaseManager.PurchaseSucceededEvent = (EL_Event<string>)System.Delegate.Remove(EL_PurchaseManager.PurchaseSucceededEvent, new EL_Event<string>(OnPurchaseSucceeded));
		EL_PurchaseManager.PurchaseCancelledEvent = (EL_Event<string>)System.Delegate.Remove(EL_PurchaseManager.PurchaseCancelledEvent, new EL_Event<string>(OnPurchaseCancelled));
		EL_PurchaseManager.PurchaseRefundedEvent  = (EL_Event<string>)System.Delegate.Remove(EL_PurchaseManager.PurchaseRefundedEvent, new EL_Event<string>(OnPurchaseRefunded));
		EL_PurchaseManager.PurchaseFailedEvent    = (EL_Event<string>)System.Delegate.Remove(EL_PurchaseManager.PurchaseFailedEvent, new EL_Event<string>(OnPurchaseFailed));
		EL_PurchaseManager.RestoreTransactionSucceededEvent= (EL_Event)System.Delegate.Remove(EL_PurchaseManager.RestoreTransactionSucceededEvent, new EL_Event(OnRestoreTransactionSucceeded));
		EL_PurchaseManager.RestoreTransactionFailedEvent   = (EL_Event)System.Delegate.Remove(EL_PurchaseManager.RestoreTransactionFailedEvent, new EL_Event(OnRestoreTransactionFailed));
	}

	/// <summary>
	/// All four result handlers follow the same steps: queue, save at once, then try to show.
	/// Saving before the dialog means a result is still stored if the game stops before it is
	/// shown.
	/// </summary>
	private void OnPurchaseSucceeded(string iProductID) {
		EnqueuePurchase(iProductID, PURCHASE_STATE_SUCCEEDED);

		Save();

		OpenPurchaseDialog();
	}

	private void OnPurchaseCancelled(string iProductID) {
		EnqueuePurchase(iProductID, PURCHASE_STATE_CANCELLED);

		Save();

		OpenPurchaseDialog();
	}

	private void OnPurchaseRefunded(string iProductID) {
		EnqueuePurchase(iProductID, PURCHASE_STATE_REFUNDED);

		Save();

		OpenPurchaseDialog();
	}

	private void OnPurchaseFailed(string iProductID) {
		EnqueuePurchase(iProductID, PURCHASE_STATE_FAILED);

		Save();

		OpenPurchaseDialog();
	}
	
	private void OnRestoreTransactionSucceeded() {
	}
	
	private void OnRestoreTransactionFailed() {
	}

	/// <summary>
	/// Null fields, which Load produces for missing keys, are dropped instead of queued.
	/// </summary>
	private void EnqueuePurchase(string iProductID, string iState) {
		if(iProductID == null || iState == null)
			return;

		Purchase data = new Purchase();
		data.ProductID = iProductID;
		data.State     = iState;

		sPurchases.Enqueue(data);
	}

	/// <summary>
	/// Checks in order that dialogs are allowed, something is queued and no dialog is already open.
	/// Only then is the oldest entry dequeued, and it is removed even if its product ID matches no
	/// Product.
	/// </summary>
	private void OpenPurchaseDialog() {
		if(!sIsOpenDialog)
			return;

		if(sPurchases.Count == 0)
			return;

		if(UI_Manager.IsBootPurchaseDialog())
			return;

		Purchase data = sPurchases.Dequeue();
		Product product = GetProduct(data.ProductID);

		if(product == null)
			return;

		Item addItem = null;
		string itemID = null;
		// The product ID is also used as the item ID. A successful coin purchase adds coins, and
		// any other successful item is used at once. A refund takes coins back only for coin
		// items.
		if (data.State == PURCHASE_STATE_SUCCEEDED) {

			itemID = data.ProductID;
			addItem = Items.GetItem(itemID);
			if(addItem.EffectType == ItemType.COIN) {
				PlayCoin.Add(addItem.Count);
			}
			else {
				Items.UseItem(itemID);
			}
		}
		else if (data.State == PURCHASE_STATE_REFUNDED) {
			itemID = data.ProductID;
			addItem = Items.GetItem(itemID);
			if(addItem.EffectType == ItemType.COIN) {
				PlayCoin.Add(-addItem.Count);
			}
		}
		// Saves the queue without the entry just dequeued.
		Save();
		GameData.Save(false);	//	データ構造が複雑なのでポップアップ時に必ずセーブする

		// The text key is built from the state, e.g. "Products_PurchaseMessage_Refunded", and is
		// formatted with the product's name.
		string key = GameStrings.GetString("Products_PurchaseMessage_" + data.State);

		string message = string.Format(key, product.Name);
		// The "before" balance is worked out backwards: with 100 coins and a 50-coin pack, Get
		// returns 150, so the line shows 100 and 150.
		if(data.State == PURCHASE_STATE_SUCCEEDED && addItem != null && addItem.EffectType == ItemType.COIN) {
			int paidCoin = addItem.Count;
			string coinFormat = GameStrings.GetString("CoinEffectMessage");
			string coinEffect = string.Format(coinFormat, PlayCoin.Get() - paidCoin, PlayCoin.Get());
			message = message + "\n" + coinEffect;
		}
		UI_Manager.BootPurchaseDialog(gameObject, message);
	}

	/// <summary>
	/// Reads back the count and each entry that Save wrote, in order. Indices at or past the stored
	/// count are ignored, so entries left over from a longer earlier queue have no effect.
	/// </summary>
	private void Load() {
		int purchaseCount = PlayerPrefs.GetInt(KEY_PURCHASE_COUNT, 0);

		for(int purchaseCnt = 0; purchaseCnt < purchaseCount; purchaseCnt++) {
			string keyFormat = string.Format(FORMAT_PURCHASE_PREFIX, purchaseCnt);
			string keyIndex  = keyFormat + KEY_PRODUCT_ID;
			string keyState  = keyFormat + KEY_STATE;
	
			EnqueuePurchase(PlayerPrefs.GetString(keyIndex, null), PlayerPrefs.GetString(keyState, null));
		}
	}

	/// <summary>
	/// Writes the queue in dequeue order under indices 0 to Count-1, then writes PlayerPrefs to
	/// disk.
	/// </summary>
	private void Save() {
		PlayerPrefs.SetInt(KEY_PURCHASE_COUNT, sPurchases.Count);

		int purchaseCnt = 0;
		foreach(Purchase data in sPurchases) {
			string keyFormat = string.Format(FORMAT_PURCHASE_PREFIX, purchaseCnt);
			string keyIndex  = keyFormat + KEY_PRODUCT_ID;
			string keyState  = keyFormat + KEY_STATE;
	
			PlayerPrefs.SetString(keyIndex, data.ProductID);
			PlayerPrefs.SetString(keyState, data.State);

			purchaseCnt++;
		}

		PlayerPrefs.Save();
	}

	private class Purchase {
		public string ProductID;
		public string State;
	}

	/// <summary>
	/// Retries pending dialogs every frame, so queued results appear once the checks in
	/// OpenPurchaseDialog pass.
	/// </summary>
	void Update() {
		if(sPurchases.Count > 0){
			Debug.Log("OpenPurchaseDialog called by Update");
			OpenPurchaseDialog();
		}
	}
}
