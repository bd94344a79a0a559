/*
 * Opens the prize shelf from a saved game holding chosen prize counts. It checks the shelf layout
 * and paging, the single-prize and series sell dialogs, a refused sale, drag scrolling, and gold
 * ingot exchanges in both directions. OpenShelfHolding seeds the save through SavePrize, taps
 * Button_Prize and returns the booted Menu_Prize. SellDialog fetches a booted sell dialog by name,
 * and CountText formats a count the way the shelves show it. Coin checks add to the 200 coins
 * these saves start with.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The prize shelf (Menu_Prize from Menu_Main's Button_Prize), its sell dialogs, and the gold
/// ingots.
/// </summary>
public class PrizeMenuTests : GameTest
{
	/// <summary>
	/// A saved game past the tutorial holding the prizes (ID, count) given, aNewID marked new, then
	/// the prize shelf.
	/// </summary>
	private static Menu_Prize OpenShelfHolding(int[] aIDsAndCounts, int aNewID = 0)
	{
		// aIDsAndCounts is read in (ID, count) pairs: {1, 5, 2, 5} saves prizes 1 and 2 five times
		// each. An odd length reads past the end. The default aNewID of 0 matches none of the IDs
		// used here.
		TestGame.EnterMainSaved(aKeys: () =>
		{
			for (int i = 0; i < aIDsAndCounts.Length; i += 2)
			{
				TestGame.SavePrize(aIDsAndCounts[i], aIDsAndCounts[i + 1], aIDsAndCounts[i] == aNewID);
			}
		});
		// IsBoot is checked straight after the tap with no frames run, so Button_Prize must boot
		// the menu within the tap.
		TestGame.Tap("Button_Prize");
		Menu_Prize lMenu = TestGame.Menu<Menu_Prize>("Menu_Prize");
		Assert.True(lMenu.IsBoot());
		return lMenu;
	}

	private static Menu_SellDialogs SellDialog(string aName)
	{
		Menu_SellDialogs lDialog = TestGame.Menu<Menu_SellDialogs>(aName);
		// The null check comes first, so a missing dialog fails with its name instead of throwing.
		Assert.True(lDialog != null && lDialog.IsBoot(), aName + " is not open");
		return lDialog;
	}

	private static string CountText(int aCount)
	{
		// PrizeCountPrefix is used as a format string that takes the count.
		return string.Format(GameStrings.GetString("PrizeCountPrefix"), aCount);
	}

	[Fact]
	public void ShelvesAndPages_ListThePrizesHeld()
	{
		// Prize 5 is the first prize of series 2, so it shows on the first lower shelf.
		Menu_Prize lMenu = OpenShelfHolding(new[] { 5, 3 }, aNewID: 5);

		// 8 series of 4: odd shelves above, even ones below, one of each a page.
		Assert.Equal(4, lMenu.UpperShelfs.GetItemCount());
		Assert.Equal(4, lMenu.DownerShelfs.GetItemCount());
		// Series n holds prizes 4n-3 to 4n. Prize 5 fills slot 0 of series 2 with count 3, and
		// slot 1 stays empty with count 0.
		ShelfController lShelf = lMenu.DownerShelfs.GetItem(0).GetComponent<ShelfController>();
		Assert.Equal("MenuPart_ShelfItem_02", lShelf.name);
		Assert.Equal("No.2", lShelf.SeriesID.Text);
		Assert.Equal(Prizes.GetPrize(5).Name, lShelf.SeriesName.Text);
		Assert.Equal(CountText(3), lShelf.PrizeCounts[0].Text);
		Assert.Equal(CountText(0), lShelf.PrizeCounts[1].Text);
		Assert.Equal("PrizeImageSmall_05(Clone)", lShelf.PrizeLocator[0].GetChild(0).name);
		Assert.Equal(0, lShelf.PrizeLocator[1].childCount);
		// A new prize is marked once.
		Assert.Equal(1, lShelf.NewLocators[0].childCount);
		// Showing the shelf clears the prize's new flag, so the mark appears only once.
		Assert.False(Prizes.GetPrize(5).IsNew());

		Assert.True(lMenu.PageIcons[0].GetState());
		// Button_PageAdd scrolls both shelf lists to index 1 together and moves the lit page icon.
		TestGame.Tap("Button_PageAdd");
		Assert.Equal(1, lMenu.UpperShelfs.GetScrollIndex());
		Assert.Equal(1, lMenu.DownerShelfs.GetScrollIndex());
		Assert.False(lMenu.PageIcons[0].GetState());
		Assert.True(lMenu.PageIcons[1].GetState());

		TestGame.Tap("Button_Back");
		Assert.False(lMenu.IsBoot());
	}

	[Fact]
	public void APrizeOpensTheSellDialog_SellingPaysItsPriceAndCountsTowardTrophies()
	{
		Menu_Prize lMenu = OpenShelfHolding(new[] { 1, 5 });
		TestGame.Tap("HaveCount_1");
		Menu_SellDialogs lDialog = SellDialog("Menu_PrizeSellDialog");
		Prize lPrize = Prizes.GetPrize(1);
		Assert.Equal(lPrize.Name, lDialog.PrizeName.Text);
		Assert.Equal(CountText(5), lDialog.HaveCount.Text);
		Assert.Equal("PrizeImageLarge_01(Clone)", lDialog.PrizeLocator.GetChild(0).name);

		// The sell count starts at 1, so two Up taps make 3, priced at 3 times SellingPrice.
		TestGame.Tap("Button_Up");
		TestGame.Tap("Button_Up");
		Assert.Equal("3", lDialog.SellCount.Text);
		Assert.Equal((3 * lPrize.SellingPrice).ToString(), lDialog.SellPrice.Text);
		TestGame.Tap("Button_Sell");

		// Five held less three sold leaves 2, and the price is added to the starting 200 coins.
		Assert.Equal(200 + 3 * lPrize.SellingPrice, PlayCoin.Get());
		Assert.Equal(2, lPrize.GetCount());
		// One sale of 3 units counts 3.
		Assert.Equal(3, Prizes.GetPrizeSellCount());
		// Three units sold are enough to unlock trophy 26.
		Assert.True(Trophies.GetTrophy(26).IsUnlock());
		Assert.Equal(string.Format(GameStrings.GetString("SellPrizeToCoins"), 3 * lPrize.SellingPrice),
			TestGame.DialogMessage("Dialog_Common"));

		// OK closes the message and the sell dialog; the shelf shows the new count.
		TestGame.Tap("OK");
		// OK closes the message and the sell dialog, and the shelf shows the reduced count.
		Assert.False(lDialog.IsBoot());
		Assert.Equal(CountText(2), lMenu.UpperShelfs.GetItem(0).GetComponent<ShelfController>().PrizeCounts[0].Text);
	}

	[Fact]
	public void ABundleOfASeries_PaysTheBundlePrice_CountsItsUnits_AndNamesTheSeriesFirstPrize()
	{
		// Series 1 holds 3, 3, 3 and 4. The bundle sells three full sets, 12 units, leaving 0, 0,
		// 0, 1, for a single BundlePrice_First.
		OpenShelfHolding(new[] { 1, 3, 2, 3, 3, 3, 4, 4 });
		TestGame.Tap("BundlePrice_1");
		Menu_SellDialogs lDialog = SellDialog("Menu_PrizeSeriesSellDialog");

		Prize lFirst = Prizes.GetPrize(1);
		Assert.Equal(lFirst.Name, lDialog.PrizeName.Text);
		Assert.Equal(lFirst.Description, lDialog.PrizeDescription.Text);
		Assert.Equal(lFirst.BundlePrice_First.ToString(), lDialog.SellPrice.Text);
		// Slot 3 of the series dialog shows prize 4's image.
		Assert.Equal("PrizeImageSmall_04(Clone)", lDialog.SeriesPrizeLocators[3].GetChild(0).name);

		TestGame.Tap("Button_SeriesSell");

		Assert.Equal(200 + lFirst.BundlePrice_First, PlayCoin.Get());
		Assert.Equal(new[] { 0, 0, 0, 1 }, new[] { Prizes.GetPrize(1).GetCount(), Prizes.GetPrize(2).GetCount(),
			Prizes.GetPrize(3).GetCount(), Prizes.GetPrize(4).GetCount() });
		Assert.Equal(12, Prizes.GetPrizeSellCount());
		// Twelve units sold unlock trophy 27.
		Assert.True(Trophies.GetTrophy(27).IsUnlock());
	}

	[Fact]
	public void ASeriesHeldInFull_IsMarkedComplete_AndOffersOnlyTheBundlesHeld()
	{
		// With 5, 5, 5 and 4 held, every prize of series 1 is present, so the complete marker
		// shows. Only bundle button 0 is on, and BundlePrice_2 does not respond.
		Menu_Prize lMenu = OpenShelfHolding(new[] { 1, 5, 2, 5, 3, 5, 4, 4 });
		ShelfController lShelf = lMenu.UpperShelfs.GetItem(0).GetComponent<ShelfController>();

		Assert.Equal(1, lShelf.CompleteLocator.childCount);
		Assert.True(lShelf.BundleButtons[0].GetState());
		Assert.False(lShelf.BundleButtons[1].GetState());
		Assert.False(UIButton.Tap("BundlePrice_2"));
	}

	[Fact]
	public void APrizeThatCannotBeSold_SaysSo()
	{
		// Prize 1 is saved with count 0, and prize 2 is not saved at all.
		OpenShelfHolding(new[] { 1, 0 });

		// A prize never got opens nothing.
		TestGame.Tap("HaveCount_2");
		// Tapping a prize never obtained boots no sell dialog.
		Assert.Null(TestGame.Menu<Menu_SellDialogs>("Menu_PrizeSellDialog"));

		// One got before but none held now can not be sold.
		TestGame.Tap("HaveCount_1");
		SellDialog("Menu_PrizeSellDialog");
		TestGame.Tap("Button_Sell");

		// Selling with none held shows CantSellPrize and changes neither coins nor the sell count.
		Assert.Equal(GameStrings.GetString("CantSellPrize"), TestGame.DialogMessage("Dialog_Common"));
		Assert.Equal(200, PlayCoin.Get());
		Assert.Equal(0, Prizes.GetPrizeSellCount());
	}

	[Fact]
	public void TheShelves_ScrollByDrag_AndSnapToAPage()
	{
		Menu_Prize lMenu = OpenShelfHolding(new int[0]);

		// A 300-pixel drag to the left snaps both lists to page 1, which sits at scroll x -480.
		TestGame.Drag(400f, 400f, 100f, 400f);

		Assert.Equal(1, lMenu.UpperShelfs.GetScrollIndex());
		Assert.Equal(-480f, lMenu.UpperShelfs.GetScroll().x, 1);
		Assert.Equal(1, lMenu.DownerShelfs.GetScrollIndex());
		Assert.True(lMenu.PageIcons[1].GetState());
	}

	[Fact]
	public void Reaching20000Coins_GivesAnIngotAnd5000Coins()
	{
		TestGame.EnterPlay(aCoins: 19999);
		// One coin arriving at 19999 reaches 20000. That converts into one ingot and leaves 5000
		// coins, and the ingot dialog holds time at 0 until OK.
		TestGame.Arrive(TestGame.TakeCoin(0));
		Host.Frames(5);

		Assert.Equal(1, PlayCoin.GetGoldIngot());
		Assert.Equal(5000, PlayCoin.Get());
		Assert.Equal(GameStrings.GetString("ChangeGoldIngotConfirm"), TestGame.Menu<Dialog_GetGoldIngot>("Dialog_GetGoldIngot").Message.Text);
		Assert.Equal(0f, Time.timeScale);

		TestGame.Tap("OK");
		Assert.False(TestGame.Menu<Dialog_GetGoldIngot>("Dialog_GetGoldIngot").IsBoot());
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void GoldIngotYes_SpendsAnIngotForOneOfEveryPrize()
	{
		// One ingot is saved. Yes spends it and unlocks every prize with count 1, so the total
		// count equals the number of prizes.
		TestGame.EnterMainSaved(aKeys: () => PlayerPrefs.SetInt("GoldIngot_Count", 1));

		TestGame.Tap("GoldIngot");
		Dialog_SellGoldIngot lDialog = TestGame.Menu<Dialog_SellGoldIngot>("Dialog_SellGoldIngot");
		Assert.True(lDialog.IsBoot());
		Assert.Equal(GameStrings.GetString("ChangePrizeConfirm"), lDialog.Message.Text);
		TestGame.Tap("Yes");

		Assert.False(lDialog.IsBoot());
		Assert.Equal(0, PlayCoin.GetGoldIngot());
		foreach (Prize lPrize in Prizes.GetPrizes())
		{
			Assert.True(lPrize.IsUnlock());
			Assert.Equal(1, lPrize.GetCount());
		}
		Assert.Equal(Prizes.GetPrizes().Length, Prizes.GetPrizeTotalCount());
	}
}
