/*
 * Drives the shop from the main scene by taps and frames. Tabs swap the rows of one scroll list, a
 * buy tap opens a yes/no dialog, and Yes hands the product to the purchase process, whose results
 * come back through EL_PurchaseManager reports. Paid results add coins and are saved, and a result
 * that arrives behind another's dialog is kept in PlayerPrefs across a restart and given in the
 * main scene. Power-up timers wait on the title, and a drag snaps the list to a row. Each test
 * starts from TestGame.EnterMainSaved, so the shop state begins from a known save.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The shop (Menu_Shop from Menu_Main's Button_Shop), its power-ups and the in-app purchases.
/// </summary>
public class ShopTests : GameTest
{
	/// <summary>
	/// Asserting IsBoot here makes a test fail at the open, not later at a tap on a row that was
	/// never built.
	/// </summary>
	private static Menu_Shop OpenShop()
	{
		TestGame.Tap("Button_Shop");
		Menu_Shop lShop = TestGame.Menu<Menu_Shop>("Menu_Shop");
		Assert.True(lShop.IsBoot());
		return lShop;
	}

	/// <summary>
	/// Row names in list order; the tab checks compare whole arrays, so both the order and the
	/// count matter.
	/// </summary>
	private static List<string> Rows(Menu_Shop aShop)
	{
		List<string> lNames = new List<string>();
		foreach (UI_ScrollListItem lItem in aShop.ShopItemList.GetItems())
		{
			lNames.Add(lItem.name);
		}
		return lNames;
	}

	[Fact]
	public void EachTabListsItsItems_BuyingAsksYesNoThenTheStore()
	{
		TestGame.EnterMainSaved();
		Menu_Shop lShop = OpenShop();

		// The coin tab is the one open on arrival, with CoinButton on; a tab tap turns the other
		// tab buttons off.
		Assert.Equal(new[] { "Button_Buy_coin_500", "Button_Buy_coin_1200", "Button_Buy_coin_3000" }, Rows(lShop));
		Assert.True(lShop.CoinButton.GetState());
		TestGame.Tap("Tab_Item");
		Assert.Equal(new[] { "Button_Buy_item_fever", "Button_Buy_item_heal" }, Rows(lShop));
		TestGame.Tap("Tab_PowerUp");
		Assert.Equal(new[] { "Button_Buy_powerup_prize", "Button_Buy_powerup_push", "Button_Buy_powerup_get" }, Rows(lShop));
		Assert.False(lShop.CoinButton.GetState());
		Assert.True(lShop.PowerupButton.GetState());

		// A row shows the item's name, the buy label and the icon of its effect type.
		ShopItem lRow = lShop.ShopItemList.GetItem(1).GetComponent<ShopItem>();
		// Row 1 of the power-up tab is powerup_push, the second name in the array above.
		Assert.Equal(Items.GetItem("powerup_push").Name, lRow.ItemName.Text);
		Assert.Equal(GameStrings.GetString("ShopBuyButton"), lRow.BuyButtonName.Text);
		// Icon prefabs are loaded by the effect type's number (the Icon_{0:00} check in
		// TableTests), so this name follows ItemType's values.
		Assert.Equal("Icon_03(Clone)", lRow.transform.FindChild("ItemTypeLocator").GetChild(0).name);

		TestGame.Tap("Button_Buy_powerup_push");
		// The question is the ShopBuyConfirm format filled with the item's name, so it breaks if
		// that entry loses its placeholder.
		Assert.Equal(string.Format(GameStrings.GetString("ShopBuyConfirm"), Items.GetItem("powerup_push").Name),
			TestGame.DialogMessage("Dialog_Common"));
		TestGame.Tap("Yes");

		// The store took the request; its stand-in answers it unpaid.
		Assert.Equal(string.Format(GameStrings.GetString("Products_PurchaseMessage_Failed"), Products.GetProduct("powerup_push").Name),
			TestGame.DialogMessage("Dialog_Purchase"));
		// The purchase was not paid, so no PUSH effect was started.
		Assert.False(Items.IsItemEffect(ItemType.PUSH));
	}

	[Fact]
	public void NoAtTheQuestion_AsksNothingOfTheStore()
	{
		TestGame.EnterMainSaved();
		OpenShop();
		TestGame.Tap("Button_Buy_coin_500");
		TestGame.Tap("No");
		// Nor does the quit dialog's answer over the shop.
		Host.PressKey(KeyCode.Escape);
		Host.Frame();
		TestGame.Tap("Yes");

		// Dialog_Common exists but is closed, Dialog_Purchase was never built and no purchase is
		// pending: neither No nor the quit dialog's Yes reached Products.
		Assert.False(TestGame.Menu<ELEZ_Dialog>("Dialog_Common").IsBoot());
		Assert.Null(TestGame.Menu<ELEZ_Dialog>("Dialog_Purchase"));
		Assert.False(Products.IsPurchaseProcess());
	}

	[Fact]
	public void AnItemWhoseEffectRuns_SaysSo()
	{
		TestGame.EnterMainSaved();
		// The paid result is reported with no shop open; five frames let its dialog show, and OK
		// closes it.
		EL_PurchaseManager.ReportSucceeded("powerup_get");
		Host.Frames(5);
		TestGame.Tap("OK");
		Assert.True(Items.IsItemEffect(ItemType.GET));

		OpenShop();
		TestGame.Tap("Tab_PowerUp");
		TestGame.Tap("Button_Buy_powerup_get");

		// A running effect stops the buy before any question is asked, so no purchase starts.
		Assert.Equal(GameStrings.GetString("ItemEffectAlready"), TestGame.DialogMessage("Dialog_Common"));
		Assert.False(Products.IsPurchaseProcess());
	}

	[Fact]
	public void WhileAPurchaseRuns_TheShopSaysSo()
	{
		TestGame.EnterMainSaved();
		OpenShop();
		TestGame.Tap("Button_Buy_coin_500");

		// Yes sends the request; the second buy comes before the store has answered.
		Assert.True(UIButton.Tap("Yes"));
		Assert.True(Products.IsPurchaseProcess());
		Assert.True(UIButton.Tap("Button_Buy_coin_1200"));

		// While IsPurchaseProcess holds, a second buy gets this message instead of a new question.
		Assert.Equal(GameStrings.GetString("Menu_Shop_PurchaseProcess"), TestGame.DialogMessage("Dialog_Common"));
	}

	[Fact]
	public void APurchaseReportedPaid_GivesTheCoins_IsSaved_AndShownOnce()
	{
		TestGame.EnterMainSaved(aCoins: 200);
		EL_PurchaseManager.ReportSucceeded("coin_500");
		Host.Frames(5);

		// 200 + 500 = 700, both in memory and in the saved Gold_Count; a purchase count of 0 means
		// no result is left waiting.
		Assert.Equal(700, PlayCoin.Get());
		Assert.Equal(700, PlayerPrefs.GetInt("Gold_Count"));
		Assert.Equal(0, PlayerPrefs.GetInt("Products_PurchaseCount", -1));
		string lName = Products.GetProduct("coin_500").Name;
		// The success line, a newline, then the coin line from the old 200 to the new 700.
		Assert.Equal(string.Format(GameStrings.GetString("Products_PurchaseMessage_Succeeded"), lName) + "\n"
			+ string.Format(GameStrings.GetString("CoinEffectMessage"), 200, 700),
			TestGame.DialogMessage("Dialog_Purchase"));

		TestGame.Tap("OK");
		Host.Frames(5);
		// After OK the dialog is closed and the coins are still 700, so the result was given only
		// once.
		Assert.False(TestGame.Menu<ELEZ_Dialog>("Dialog_Purchase").IsBoot());
		Assert.Equal(700, PlayCoin.Get());
	}

	[Fact]
	public void APendingPurchase_SurvivesARestart_AndIsGivenInTheMainScene()
	{
		TestGame.EnterMainSaved(aCoins: 200);
		EL_PurchaseManager.ReportSucceeded("coin_500");
		// The second result waits behind the first one's dialog, saved.
		EL_PurchaseManager.ReportSucceeded("powerup_get");
		// No frame passes between the reports: the first is given at once, and the second is
		// counted in Products_PurchaseCount.
		Assert.Equal(700, PlayCoin.Get());
		Assert.Equal(1, PlayerPrefs.GetInt("Products_PurchaseCount"));

		TestGame.Restart();
		Host.Frames(5);
		// The title shows no purchase dialog; the waiting result is only given once the main scene
		// is reached.
		Assert.DoesNotContain("Dialog_Purchase", TestGame.OpenMenus());
		TestGame.Tap("Button_Chapter1");
		TestGame.RunUntilMain();

		Assert.True(Items.IsItemEffect(ItemType.GET));
		Assert.Equal(string.Format(GameStrings.GetString("Products_PurchaseMessage_Succeeded"), Products.GetProduct("powerup_get").Name),
			TestGame.DialogMessage("Dialog_Purchase"));
		Assert.Equal(0, PlayerPrefs.GetInt("Products_PurchaseCount"));
	}

	[Fact]
	public void APowerUpsTimer_WaitsOnTheTitle_AndRunsOutInTheNextGame()
	{
		TestGame.EnterMainSaved();
		EL_PurchaseManager.ReportSucceeded("powerup_get");
		Host.Frames(5);
		TestGame.Tap("OK");
		TestGame.Tap("Button_Title");
		TestGame.Tap("Yes");
		TestGame.RunUntilSceneChanged();

		// One second left, on the title: it waits there.
		Items.GetItemEffectTime()[(int)ItemType.GET] = 1f;
		// With 1 s left, 2 s on the title leave the effect running; one second of play then ends
		// it.
		TestGame.Run(2f);
		Assert.True(Items.IsItemEffect(ItemType.GET));
		TestGame.Tap("Button_Chapter1");
		TestGame.RunUntilMain();
		TestGame.Run(1f);
		Assert.False(Items.IsItemEffect(ItemType.GET));
	}

	[Fact]
	public void TheList_ScrollsByDrag_AndSnapsToAnItem()
	{
		TestGame.EnterMainSaved();
		UI_ScrollList lList = OpenShop().ShopItemList;

		TestGame.Drag(240f, 600f, 240f, 300f);

		// The list settles on a whole row, with its scroll matched to one decimal place.
		Assert.Equal(2, lList.GetScrollIndex());
		Assert.Equal(-240f, lList.GetScroll().y, 1);
	}
}
