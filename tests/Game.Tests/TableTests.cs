/*
 * Loads the data tables through the game's singletons after a boot, and checks both the rules the
 * code applies to them and the contents the code relies on. Exp carry-over and costs past the
 * table, string formatting, item effects and their timers on the get area, prize draws and gold
 * ingots with their trophies, tiered trophies, daily bonus streaks, autosave, and save, load and
 * reset through PlayerPrefs are each driven by public static calls and checked by value. The last
 * test also reads the prefabs on disk, so that every string ID, item icon, product, prize, trophy
 * tier, daily bonus and goddess lottery the code looks up is present and well formed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The data tables (Resources/XML) as the game's singletons load them, and the jobs that run on
/// them: level, strings, power-ups, prizes, trophies, daily bonus, save and load.
/// </summary>
public class TableTests : GameTest
{
	/// <summary>
	/// Types whose trophies are rising tiers of one Condition; the one-tier-a-call test and the
	/// table test both loop over these.
	/// </summary>
	private static readonly TrophyType[] TIERED_TYPES = {
		TrophyType.PLAYER_LEVEL, TrophyType.COIN_COUNT, TrophyType.GOLD_INGOT_COUNT,
		TrophyType.PRIZE_COUNT, TrophyType.PRIZE_SELL };

	/// <summary>The trophies of a type in list order (the order Trophies checks them in).</summary>
	private static Trophy[] OfType(TrophyType aType)
	{
		// Where keeps list order, so index 0 is the lowest tier once the table test has shown that
		// conditions rise.
		return Trophies.GetTrophies().Where(lTrophy => lTrophy.Type == aType).ToArray();
	}

	[Fact]
	public void AddExpCarriesTheRestAndGainsOneLevelACall()
	{
		TestGame.Boot();
		// The level-up gimmick queue (the main scene's Gimmicks; it runs nothing on the title).
		new GameObject("Gimmicks").AddComponent<Gimmicks>();
		Level.SetState(4, 0);
		int lCost4 = Level.GetCostExp(4);
		int lCost5 = Level.GetCostExp(5);

		// Worked through: from level 4 with 0 exp, cost4 + cost5 + 3 raises only one level, to 5,
		// and keeps cost5 + 3 as exp; AddExp(0) then spends cost5, giving level 6 with 3 left.
		// Each level-up queues one LEVELUP gimmick.
		Level.AddExp(lCost4 + lCost5 + 3);
		Assert.Equal(5, Level.GetLevel());
		Assert.Equal(lCost5 + 3, Level.GetExp());
		Assert.Equal(1, Gimmicks.GetGimmickCount(Gimmicks.LEVELUP));
		Assert.True(OfType(TrophyType.PLAYER_LEVEL)[0].IsUnlock());

		Level.AddExp(0);
		Assert.Equal(6, Level.GetLevel());
		Assert.Equal(3, Level.GetExp());
		Assert.Equal(2, Gimmicks.GetGimmickCount(Gimmicks.LEVELUP));
		Assert.False(OfType(TrophyType.PLAYER_LEVEL)[1].IsUnlock());
	}

	[Fact]
	public void ALevelPastTheTableCostsTheLastRow()
	{
		TestGame.Boot();
		LevelNorma[] lRows = Level.GetInstance().NormaList;
		LevelNorma lLast = lRows[lRows.Length - 1];

		// Both one level past the last row and level 500 cost the last row's Exp.
		Assert.Equal(lLast.Exp, Level.GetCostExp(lLast.ID + 1));
		Assert.Equal(lLast.Exp, Level.GetCostExp(500));
	}

	[Fact]
	public void GetStringGivesTheJapaneseTextWithItsPlaceholdersFilled()
	{
		TestGame.Boot();

		// GetString gives the Japanese text; the English text is read from the GameString entry.
		Assert.Equal("購入", GameStrings.GetString("ShopBuyButton"));
		Assert.Equal("Buy", GameStrings.GetGameString("ShopBuyButton").English);
		Assert.Equal("コイン500枚を購入しますか？", string.Format(GameStrings.GetString("ShopBuyConfirm"), "コイン500枚"));
		Assert.Equal("コイン 200枚 → 700枚", string.Format(GameStrings.GetString("CoinEffectMessage"), 200, 700));
		// The credits roll hides a line whose ID is missing.
		Assert.Null(GameStrings.GetGameString("Credits_Text_999"));
	}

	[Fact]
	public void ItemsAddCoinsOrRunAPowerUpUntilItsTimerEnds()
	{
		// 200 coins plus coin_500 give 700.
		TestGame.EnterMainSaved(200);
		Items.UseItem("coin_500");
		Assert.Equal(700, PlayCoin.Get());

		GetAreaController lArea = TestGame.GetArea();
		// A power-up's Count is its length in seconds, and its timer starts there. lSeconds is the
		// live timer array, so the writes below change the running effect.
		int lDuration = Items.GetItem("powerup_get").Count;
		Items.UseItem("powerup_get");
		Assert.True(Items.IsItemEffect(ItemType.GET));
		Assert.True(lArea.LargeGetArea.active);
		float[] lSeconds = Items.GetItemEffectTime();
		Assert.Equal(lDuration, lSeconds[(int)ItemType.GET]);

		TestGame.Run(1f);
		// One second of play takes about one second off, with 0.05 s allowed for frame steps.
		Assert.InRange(lSeconds[(int)ItemType.GET], lDuration - 1.05f, lDuration - 0.95f);
		// The large area holds the get area now.
		Assert.Equal(0, lArea.DefaultGetArea.transform.childCount);
		Assert.Equal(1, lArea.LargeGetArea.transform.childCount);

		// With 0.5 s left, a second of play ends the effect, the timer stops at 0 rather than
		// going negative, and the get area returns to the default.
		lSeconds[(int)ItemType.GET] = 0.5f;
		TestGame.Run(1f);
		Assert.Equal(0f, lSeconds[(int)ItemType.GET]);
		Assert.False(Items.IsItemEffect(ItemType.GET));
		Assert.False(lArea.LargeGetArea.active);
		Assert.True(lArea.DefaultGetArea.active);
		Assert.Equal(1, lArea.DefaultGetArea.transform.childCount);
	}

	[Fact]
	public void APrizeDrawAndAGoldIngotUnlockPrizesAndTheirTrophies()
	{
		TestGame.Boot();
		// The first draw of a prize unlocks it, marks it new and counts 1, which reaches the first
		// PRIZE_COUNT tier.
		int lID = Prizes.LotteryPrize();
		Prize lPrize = Prizes.GetPrize(lID);
		Assert.True(lPrize.IsUnlock());
		Assert.True(lPrize.IsNew());
		Assert.Equal(1, lPrize.GetCount());
		Assert.Equal(1, Prizes.GetPrizeTotalCount());
		Assert.True(OfType(TrophyType.PRIZE_COUNT)[0].IsUnlock());
		Assert.DoesNotContain(OfType(TrophyType.PRIZE_COMPLETE), lTrophy => lTrophy.IsUnlock());

		// A gold ingot adds one of every prize: the drawn one reaches 2 and the rest 1, so the
		// total is 1 plus the number of prizes, every series is complete and the next count tier
		// unlocks.
		Prizes.UseGoldIngot();
		Assert.All(Prizes.GetPrizes(), lEach => Assert.Equal(lEach.ID == lID ? 2 : 1, lEach.GetCount()));
		Assert.All(Prizes.GetPrizes(), lEach => Assert.True(lEach.IsUnlock()));
		Assert.Equal(1 + Prizes.GetPrizes().Length, Prizes.GetPrizeTotalCount());
		Assert.All(OfType(TrophyType.PRIZE_COMPLETE), lTrophy => Assert.True(lTrophy.IsUnlock()));
		Assert.True(OfType(TrophyType.PRIZE_COUNT)[1].IsUnlock());
	}

	[Fact]
	public void ATieredTrophyUnlocksItsFirstMetTierOneACall()
	{
		TestGame.Boot();
		foreach (TrophyType lType in TIERED_TYPES)
		{
			Trophy[] lTiers = OfType(lType);
			int lTop = lTiers[lTiers.Length - 1].Condition;

			// One below the first tier's condition unlocks nothing.
			Trophies.CheckTrophies(lType, lTiers[0].Condition - 1);
			Assert.DoesNotContain(lTiers, lTier => lTier.IsUnlock());
			// Two calls at the top value unlock only the first two tiers, since each call unlocks
			// just the first tier met and not yet unlocked; this needs at least three tiers, which
			// the table test asserts.
			Trophies.CheckTrophies(lType, lTop);
			Trophies.CheckTrophies(lType, lTop);
			Assert.Equal(new[] { true, true }.Concat(Enumerable.Repeat(false, lTiers.Length - 2)),
				lTiers.Select(lTier => lTier.IsUnlock()));
		}
	}

	[Fact]
	public void ANewDayExtendsOrRestartsTheStreakAndTheLastDayWraps()
	{
		TestGame.Boot();
		// One bonus is payable right after boot.
		Assert.Equal(1, DailyBonuses.GetPayableBonusCount());

		// A last bonus yesterday: on the next frame the streak grows to 2 and the date becomes
		// today.
		DailyBonuses.SetLastBonusDate(DateTime.Now.Date.AddDays(-1));
		Host.Frame();
		Assert.Equal(2, DailyBonuses.GetPayableBonusCount());
		Assert.Equal(DateTime.Now.Date, DailyBonuses.GetLastBonusDate());

		DailyBonuses.SetPayableBonusIndex(3);
		// A gap of two days restarts the streak at count 1 and index 0, even from index 3.
		DailyBonuses.SetLastBonusDate(DateTime.Now.Date.AddDays(-2));
		Host.Frame();
		Assert.Equal(1, DailyBonuses.GetPayableBonusCount());
		Assert.Equal(0, DailyBonuses.GetPayableBonusIndex());

		DailyBonus[] lDays = DailyBonuses.GetDailyBonuses();
		// Paying the last day adds its first bonus's coins and wraps the index back to 0.
		DailyBonuses.SetPayableBonusIndex(lDays.Length - 1);
		int lCoins = PlayCoin.Get();
		DailyBonus lPaid = DailyBonuses.PayDailyBonus();
		Assert.Same(lDays[lDays.Length - 1], lPaid);
		Assert.Equal(lCoins + lPaid.Bonuses[0].BonusCount, PlayCoin.Get());
		Assert.Equal(0, DailyBonuses.GetPayableBonusCount());
		Assert.Equal(0, DailyBonuses.GetPayableBonusIndex());
	}

	[Fact]
	public void TheGameSavesItselfEveryAutoSaveSpan()
	{
		TestGame.EnterMainSaved(300);
		PlayCoin.Set(4321);
		// Set changes only memory; Gold_Count keeps the saved 300 until AutoSaveSpan seconds of
		// frames have passed.
		Assert.Equal(300, PlayerPrefs.GetInt("Gold_Count", 0));
		Host.Seconds(GameData.GetInstance().AutoSaveSpan);
		Assert.Equal(4321, PlayerPrefs.GetInt("Gold_Count", 0));
	}

	[Fact]
	public void SaveAndLoadRestoreTheProgressAndResetEmptiesIt()
	{
		TestGame.EnterMainSaved(300, 2, 1);
		PlayCoin.Set(4321);
		Level.SetState(7, 5);
		Prizes.GetPrize(3).SetUnlock(true);
		Prizes.GetPrize(3).SetCount(4);
		Trophies.GetTrophies()[2].SetUnlock(true);
		Items.GetItemEffectTime()[(int)ItemType.HEAL] = 120f;
		DailyBonuses.SetPayableBonusCount(3);
		DailyBonuses.SetPayableBonusIndex(2);
		// From 2-1 these two calls give 2-2 with a lottery count of 1, the stage values expected
		// after the load below.
		StagesManager.UpdateStageState();
		StagesManager.AddLotteryCount();
		GameData.Save(false);

		// Every saved value is changed here, so the load must restore each one.
		PlayCoin.Set(1);
		Level.SetState(1, 0);
		Prizes.GetPrize(3).SetUnlock(false);
		Prizes.GetPrize(3).SetCount(0);
		Trophies.GetTrophies()[2].SetUnlock(false);
		Items.GetItemEffectTime()[(int)ItemType.HEAL] = 0f;
		DailyBonuses.SetPayableBonusCount(0);
		DailyBonuses.SetPayableBonusIndex(0);
		StagesManager.UpdateStageState();
		GameData.Load();

		Assert.Equal(4321, PlayCoin.Get());
		Assert.Equal(7, Level.GetLevel());
		Assert.Equal(5, Level.GetExp());
		Assert.True(Prizes.GetPrize(3).IsUnlock());
		Assert.Equal(4, Prizes.GetPrize(3).GetCount());
		Assert.True(Trophies.GetTrophies()[2].IsUnlock());
		Assert.Equal(120f, Items.GetItemEffectTime()[(int)ItemType.HEAL]);
		Assert.Equal(3, DailyBonuses.GetPayableBonusCount());
		Assert.Equal(2, DailyBonuses.GetPayableBonusIndex());
		StagesManager.WriteChapterState(false);
		Assert.Equal(2, StagesManager.GetStageID());
		Assert.Equal(2, StagesManager.GetChapterID());
		Assert.Equal(1, StagesManager.GetLotteryCount());

		// Saved in one region's date format, it loads in another's.
		DateTime lBonusDate = DailyBonuses.GetLastBonusDate();
		CultureInfo lCulture = CultureInfo.CurrentCulture;
		try
		{
			// Saved under one culture and loaded under another, the date must parse the same;
			// finally puts back the test runner's culture for the tests that follow.
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			GameData.Save(false);
			CultureInfo.CurrentCulture = new CultureInfo("en-US");
			GameData.Load();
		}
		finally
		{
			CultureInfo.CurrentCulture = lCulture;
		}
		Assert.Equal(4321, PlayCoin.Get());
		// Compared as text in the restored culture, so only the date's value matters, not its
		// format.
		Assert.Equal(lBonusDate.ToString(), DailyBonuses.GetLastBonusDate().ToString());

		// Volume is set to 0 before Reset and checked after: Reset keeps the sound setting while
		// it clears progress back to 200 coins and level 1; the last line restores the volume for
		// later tests.
		SoundManager.SetVolumeBGM(0f);
		GameData.Reset();
		Assert.Equal(0f, SoundManager.GetVolumeBGM());
		Assert.False(PlayerPrefs.HasKey("Level"));
		Assert.Equal(200, PlayCoin.Get());
		Assert.Equal(1, Level.GetLevel());
		Assert.False(Prizes.GetPrize(3).IsUnlock());
		SoundManager.SetVolumeBGM(1f);
	}

	/// <summary>String IDs the code asks for, and the arguments its callers format them with.</summary>
	private static readonly Dictionary<string, int> STRING_ARGS = new Dictionary<string, int> {
		{ "Products_PurchaseMessage_Succeeded", 1 }, { "Products_PurchaseMessage_Cancelled", 1 },
		{ "Products_PurchaseMessage_Refunded", 1 }, { "Products_PurchaseMessage_Failed", 1 },
		{ "CoinEffectMessage", 2 }, { "GetDailyBonus", 1 }, { "ShopBuyConfirm", 1 },
		{ "SellPrizeToCoins", 1 }, { "PrizeCountPrefix", 1 }, { "CantSellPrize", 0 },
		{ "ShopBuyButton", -1 }, { "ItemEffectAlready", -1 }, { "Menu_Shop_PurchaseLimited", -1 },
		{ "Menu_Shop_PurchaseProcess", -1 }, { "ChangeGoldIngotConfirm", -1 }, { "ChangePrizeConfirm", -1 },
		{ "System_TitleBackMessage", -1 }, { "Title_Copyrights", -1 }, { "AttentionGameQuit", -1 },
		{ "System_QuitMessage", -1 }, { "Credits_Title", -1 }, { "Label_ConfirmPrizeSell", -1 },
		{ "Label_CoinPostFix", -1 }, { "OpenReviewDialog", -1 } };

	[Fact]
	public void TheTablesMeetWhatTheCodeReliesOn()
	{
		TestGame.Boot();

		// Strings: every ID asked for, with exactly the placeholders its caller fills (-1: not a format).
		List<string> lIDs = STRING_ARGS.Keys.ToList();
		// Tutorial IDs 000 to 013, help IDs up to the help menu prefab's array lengths, and every
		// GameStringKey written in a prefab under the build output's Resources folder.
		lIDs.AddRange(Enumerable.Range(0, 14).Select(i => string.Format("TutorialMessage_{0:000}", i)));
		Menu_Help lHelp = (Menu_Help)Resources.Load("UIs/Menu_Help", typeof(Menu_Help));
		lIDs.AddRange(Enumerable.Range(0, lHelp.HelpTitles.Length).Select(i => string.Format("HelpTitle_{0:000}", i)));
		lIDs.AddRange(Enumerable.Range(0, lHelp.HelpTexts.Length).Select(i => string.Format("HelpText_{0:000}", i)));
		string lResources = Path.Combine(AppContext.BaseDirectory, "Resources");
		foreach (string lPrefab in Directory.GetFiles(lResources, "*.prefab", SearchOption.AllDirectories))
		{
			lIDs.AddRange(Regex.Matches(File.ReadAllText(lPrefab), "GameStringKey=\"([^\"]*)\"").Select(m => m.Groups[1].Value));
		}
		foreach (string lID in lIDs)
		{
			GameString lString = GameStrings.GetGameString(lID);
			Assert.True(lString != null && lString.Japanese != null && lString.English != null, "missing string " + lID);
			int lArgs;
			// Entries of -1 are only checked to exist. For 0 or more, each language's text is
			// formatted with markers "<0>", "<1>" and so on, and every marker must appear; for
			// example CoinEffectMessage must hold both {0} and {1}, while an index past the count
			// makes string.Format throw.
			if (STRING_ARGS.TryGetValue(lID, out lArgs) && lArgs >= 0)
			{
				object[] lMarks = Enumerable.Range(0, lArgs).Select(i => (object)("<" + i + ">")).ToArray();
				foreach (string lText in new[] { lString.Japanese, lString.English })
				{
					string lFormatted = string.Format(lText, lMarks);
					Assert.All(lMarks, lMark => Assert.Contains((string)lMark, lFormatted));
				}
			}
		}

		// Items and products: known effect types with an icon; every product is an item and back.
		foreach (Item lItem in Items.GetItems())
		{
			// The effect type must be one of the six known, the count positive, and the icon
			// prefab found by the type's two-digit number.
			Assert.Contains(lItem.EffectType, new[] { ItemType.FEVER, ItemType.PRIZE, ItemType.HEAL, ItemType.PUSH, ItemType.GET, ItemType.COIN });
			Assert.True(lItem.Count > 0);
			Assert.NotNull(Resources.Load(string.Format("UIs/ItemIcons/Icon_{0:00}", (int)lItem.EffectType), typeof(Transform)));
			Assert.NotNull(Products.GetProduct(lItem.ID));
		}
		// The reverse check: no product without a matching item.
		Assert.All(Products.GetProducts(), lProduct => Assert.NotNull(Items.GetItem(lProduct.ID)));

		// Prizes 1..32 in 8 series of 4, in order.
		Prize[] lPrizes = Prizes.GetPrizes();
		// IDs start at 1 with no gaps, and SeriesID is i / SERIES_COUNT + 1; with 4 per series,
		// index 5 falls in series 2.
		Assert.Equal(Prizes.SERIES_MAX * Prizes.SERIES_COUNT, lPrizes.Length);
		for (int i = 0; i < lPrizes.Length; i++)
		{
			Assert.Equal(i + 1, lPrizes[i].ID);
			Assert.Equal(i / Prizes.SERIES_COUNT + 1, lPrizes[i].SeriesID);
		}

		// Trophies: 8 series + "all", the story's 11, tiers rising; IDs unique and not 0.
		Assert.Equal(9, OfType(TrophyType.PRIZE_COMPLETE).Length);
		Assert.Equal(11, OfType(TrophyType.WATCH_STORY).Length);
		foreach (TrophyType lType in TIERED_TYPES)
		{
			int[] lConditions = OfType(lType).Select(lTrophy => lTrophy.Condition).ToArray();
			// At least three tiers, as the tier test needs, with conditions in non-decreasing
			// order.
			Assert.True(lConditions.Length >= 3);
			Assert.Equal(lConditions.OrderBy(c => c), lConditions);
		}
		// The count of distinct non-zero IDs equals the trophy count only if no ID repeats and
		// none is 0.
		Assert.Equal(Trophies.GetTrophies().Length, Trophies.GetTrophies().Select(t => t.ID).Where(id => id != 0).Distinct().Count());

		// Daily bonus: 7 days paying coins, no more than the menu has rows.
		DailyBonus[] lDays = DailyBonuses.GetDailyBonuses();
		Assert.Equal(7, lDays.Length);
		// The menu prefab needs a row for each day.
		Assert.True(lDays.Length <= ((Menu_DailyBonus)Resources.Load("UIs/Menu_DailyBonus", typeof(Menu_DailyBonus))).Bonuses.Length);
		Assert.All(lDays, lDay => Assert.True(lDay.Name.Japanese != null && lDay.Description.Japanese != null
			&& lDay.Bonuses.Length > 0 && lDay.Bonuses.All(b => b.BonusType == BonusType.COIN && b.BonusCount > 0)));

		// A goddess lottery for each chapter the story plays, its draws within its size.
		foreach (string lChapter in new[] { "1-1", "1-2", "1-3", "2-1", "2-2", "2-3", "3-1", "3-2", "3-3", "4-1", "4-2" })
		{
			GoddessLottery lLottery = GoddessLotteries.GetLottery(lChapter);
			Assert.NotNull(lLottery);
			// The four draw counts sum to at least 1 and no more than the lottery's size.
			Assert.InRange(lLottery.Story + lLottery.Treasure + lLottery.Coin + lLottery.SpecialCoin, 1, lLottery.LotteryCount);
			Assert.True(lLottery.Story > 0 && lLottery.LotteryMax > 0);
		}

		// Level: every cost above 0, past the table too.
		LevelNorma[] lRows = Level.GetInstance().NormaList;
		// Levels 1 to Length + 1, so one level past the table is checked too.
		Assert.All(Enumerable.Range(1, lRows.Length + 1), lLevel => Assert.True(Level.GetCostExp(lLevel) > 0));
	}
}
