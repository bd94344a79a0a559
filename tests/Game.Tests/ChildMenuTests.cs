/*
 * Drives the game's child menus the way a player would. Each test enters the main scene on a save
 * written through EnterMainSaved, whose aKeys callback puts PlayerPrefs keys such as trophies or
 * the daily-bonus date in place. It then taps buttons by name, advances frames or seconds through
 * Host and TestGame, and checks menu fields, PlayerPrefs, PlayCoin and Time.timeScale.
 * EnterWithDailyBonus and OpenDebugMenu hold the set-up that two tests each share, and both return
 * the opened menu for the later checks.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The achievements list, the daily bonus, help and the debug menus.
/// </summary>
public class ChildMenuTests : GameTest
{
	[Fact]
	public void Achievements_ListEveryTrophy_NewOnesMarkedOnce()
	{
		// Trophy 000 is got and flagged new, 001 is got with no new flag, and 002 has no key at
		// all. So the first three list items cover the new, seen and locked cases.
		TestGame.EnterMainSaved(aKeys: () =>
		{
			PlayerPrefs.SetInt("Trophy_000", 1);
			PlayerPrefs.SetInt("Trophy_000IsNew", 1);
			PlayerPrefs.SetInt("Trophy_001", 1);
		});

		TestGame.Tap("Button_Achievement");
		Menu_Achievement lMenu = TestGame.Menu<Menu_Achievement>("Menu_Achievement");
		Trophy[] lTrophies = Trophies.GetTrophies();
		Assert.Equal(lTrophies.Length, lMenu.AchievementList.GetItemCount());
		AchievementItem lNew = lMenu.AchievementList.GetItem(0).GetComponent<AchievementItem>();
		AchievementItem lOld = lMenu.AchievementList.GetItem(1).GetComponent<AchievementItem>();
		AchievementItem lLocked = lMenu.AchievementList.GetItem(2).GetComponent<AchievementItem>();
		// The number column is the ID padded to three digits, so ID 1 reads "001".
		Assert.Equal(lTrophies[0].GetID().ToString("D3"), lNew.AchievementNo.Text);
		Assert.Equal(lTrophies[0].Name, lNew.AchievementName.Text);
		Assert.True(lNew.ClearBadge.gameObject.active);
		// The new mark is a child object under NewLocator, so a child count of 1 means marked and
		// 0 means unmarked.
		Assert.Equal(1, lNew.NewLocator.childCount);
		Assert.True(lOld.ClearBadge.gameObject.active);
		Assert.Equal(0, lOld.NewLocator.childCount);
		Assert.False(lLocked.ClearBadge.gameObject.active);

		// Seen once, the trophy is no longer new.
		TestGame.Tap("Button_Back");
		// The same lMenu is read again after the reopen, so the menu object has to outlive
		// Button_Back.
		TestGame.Tap("Button_Achievement");
		Assert.Equal(0, lMenu.AchievementList.GetItem(0).GetComponent<AchievementItem>().NewLocator.childCount);
	}

	/// <summary>
	/// A save past the tutorial whose daily bonus was last counted aDaysAgo days ago at streak
	/// index aIndex with aCount bonuses pending, then the main scene.
	/// </summary>
	private static Menu_DailyBonus EnterWithDailyBonus(int aDaysAgo, int aIndex, int aCount)
	{
		TestGame.EnterMainSaved(aKeys: () =>
		{
			// The date is stored as DateTime.ToString of local midnight aDaysAgo days back, so 0
			// stores today and 1 stores yesterday.
			PlayerPrefs.SetString("DB_LastDate", DateTime.Now.Date.AddDays(-aDaysAgo).ToString());
			PlayerPrefs.SetInt("DB_Index", aIndex);
			PlayerPrefs.SetInt("DB_Count", aCount);
		});
		Menu_DailyBonus lMenu = TestGame.Menu<Menu_DailyBonus>("Menu_DailyBonus");
		// IsBoot is checked as well, because a menu object can still be found after it closes, as
		// the close check in the next test shows.
		Assert.True(lMenu != null && lMenu.IsBoot(), "Menu_DailyBonus is not open");
		return lMenu;
	}

	[Fact]
	public void DailyBonus_ClaimingPaysTheDaysCoins_AndTheNextDayShowsDayTwo()
	{
		// Counted today at index 0 with one bonus pending, which makes day 1 the claimable one.
		Menu_DailyBonus lMenu = EnterWithDailyBonus(0, 0, 1);
		// Menu_Main's child: it covers Main, whose buttons wait, and its OnBringIn lets play go on.
		Assert.False(TestGame.MainMenu().IsEnable());
		Assert.Equal(1f, Time.timeScale);
		// UIButton.Tap reports that the tap landed, yet five frames later no shop has opened.
		Assert.True(UIButton.Tap("Button_Shop"));
		Host.Frames(5);
		Assert.DoesNotContain("Menu_Shop", TestGame.OpenMenus());
		// At index 0 the list rests at y 0; after one claim it opens at 240 instead.
		Assert.Equal(0f, lMenu.BonusList.localPosition.y);
		Assert.Equal("1日目", lMenu.Bonuses[0].DayText.Text);
		// The quit dialog over it, answered No, leaves it as it was.
		Host.PressKey(KeyCode.Escape);
		Host.Frame();
		TestGame.Tap("No");
		TestGame.Run(1f);

		TestGame.Tap("Button_DailyBonus_1");
		TestGame.Run(3f);
		// The 200 saved coins plus the 50 coins of day 1 give 250.
		Assert.Equal(250, PlayCoin.Get());
		Assert.True(lMenu.Bonuses[0].PrizeBox.GetState());
		Assert.False(lMenu.Bonuses[1].PrizeBox.GetState());
		// The dialog text is the GetDailyBonus format string filled with the day's prize name.
		Assert.Equal(string.Format(GameStrings.GetString("GetDailyBonus"), "コイン50枚"), TestGame.DialogMessage("Dialog_Common"));

		TestGame.Tap("OK");
		TestGame.Run(1f);
		// After OK the wallet is saved as 250, and the streak moves to index 1 with nothing
		// pending.
		Assert.Equal(250, PlayerPrefs.GetInt("Gold_Count"));
		Assert.Equal(1, PlayerPrefs.GetInt("DB_Index"));
		Assert.Equal(0, PlayerPrefs.GetInt("DB_Count"));
		// With nothing pending, a touch on the screen closes the menu.
		TestGame.Touch(240f, 400f);
		Assert.False(lMenu.IsBoot());

		// The next day the menu opens at day 2.
		PlayerPrefs.SetString("DB_LastDate", DateTime.Now.Date.AddDays(-1).ToString());
		TestGame.EnterFromSave();
		lMenu = TestGame.Menu<Menu_DailyBonus>("Menu_DailyBonus");
		Assert.True(lMenu.IsBoot());
		Assert.Equal(240f, lMenu.BonusList.localPosition.y);
		TestGame.Tap("Button_DailyBonus_2");
		TestGame.Run(3f);
		// 250 plus day 2's 100 coins gives 350.
		Assert.Equal(350, PlayCoin.Get());
	}

	[Fact]
	public void DailyBonus_ADayOtherThanTheClaimableOne_PaysNothing()
	{
		Menu_DailyBonus lMenu = EnterWithDailyBonus(0, 0, 1);

		TestGame.Tap("Button_DailyBonus_2");
		TestGame.Run(3f);

		// Tapping a day other than the claimable one pays nothing, leaves the pending count at 1,
		// and keeps the menu open.
		Assert.Equal(200, PlayCoin.Get());
		Assert.Equal(1, DailyBonuses.GetPayableBonusCount());
		Assert.True(lMenu.IsBoot());
	}

	[Fact]
	public void Help_ShowsTheStrings_TogglesTheSounds_AndBackCloses()
	{
		TestGame.EnterMainSaved();
		TestGame.Tap("Button_Help");
		Menu_Help lHelp = TestGame.Menu<Menu_Help>("Menu_Help");
		Assert.True(lHelp.IsBoot());
		// Each text pair is looked up by its index padded to three digits, so i = 7 reads
		// HelpTitle_007 and HelpText_007.
		for (int i = 0; i < lHelp.HelpTitles.Length; i++)
		{
			Assert.Equal(GameStrings.GetString(string.Format("HelpTitle_{0:000}", i)), lHelp.HelpTitles[i].Text);
			Assert.Equal(GameStrings.GetString(string.Format("HelpText_{0:000}", i)), lHelp.HelpTexts[i].Text);
		}
		Assert.True(lHelp.Button_BGM.GetState());

		// Each sound button sets its volume to 0 and its state to off; a second tap restores the
		// volume to 1.
		TestGame.Tap("Button_BGM");
		Assert.Equal(0f, SoundManager.GetVolumeBGM());
		Assert.False(lHelp.Button_BGM.GetState());
		TestGame.Tap("Button_SE");
		Assert.Equal(0f, SoundManager.GetVolumeSE());
		TestGame.Tap("Button_BGM");
		TestGame.Tap("Button_SE");
		Assert.Equal(1f, SoundManager.GetVolumeBGM());
		Assert.Equal(1f, SoundManager.GetVolumeSE());
		Assert.True(lHelp.Button_SE.GetState());

		// A drag up moves the text up, and it stops at its limits.
		Transform lText = lHelp.ScrollLocator;
		TestGame.Drag(240f, 300f, 240f, 400f);
		Assert.InRange(lText.localPosition.y, 100f, 1199f);
		// Two 600-pixel drags up make sure the text reaches its top limit from wherever the first
		// drag left it, and that it stops exactly there.
		TestGame.Drag(240f, 100f, 240f, 700f);
		TestGame.Drag(240f, 100f, 240f, 700f);
		Assert.Equal(lHelp.ScrollYMax, lText.localPosition.y);
		TestGame.Drag(240f, 700f, 240f, 100f);
		TestGame.Drag(240f, 700f, 240f, 100f);
		Assert.Equal(lHelp.ScrollYMin, lText.localPosition.y);

		TestGame.Tap("Button_Back");
		Assert.False(lHelp.IsBoot());
		Assert.Equal(1f, Time.timeScale);
	}

	private static Menu_Debug OpenDebugMenu()
	{
		TestGame.EnterMainSaved(aCoins: 200);
		TestGame.Tap("Button_Debug");
		Assert.True(GameDebug.IsDebugMenu());
		return TestGame.Menu<Menu_Debug>("Menu_Debug");
	}

	[Fact]
	public void DebugMenu_GroupsChangeStageCoinsCoinTypeAndGimmicks_AndResetTheGame()
	{
		Menu_Debug lMenu = OpenDebugMenu();
		Assert.Equal("200", lMenu.CoinCount.Text);

		// Up on the step raises it to 2, and Up on the count then adds that step: 200 + 2 = 202.
		TestGame.TapIn(lMenu, "CoinCountAdd/Up");
		Assert.Equal("2", lMenu.CoinCountAdd.Text);
		TestGame.TapIn(lMenu, "CoinCount/Up");
		Assert.Equal(202, PlayCoin.Get());
		TestGame.TapIn(lMenu, "CoinType/Up");
		Assert.Equal("Chandelier", lMenu.CoinType.Text);
		// The chandelier is queued and starts at once with its bonus effect.
		Assert.Null(UI_Manager.GetInstance().transform.FindChild("UI_Bonus"));
		TestGame.TapIn(lMenu, "GimmickType/Fire");
		Assert.NotNull(UI_Manager.GetInstance().transform.FindChild("UI_Bonus"));
		TestGame.TapIn(lMenu, "StageRotate/Up");
		Assert.True(TestGame.Stages().IsStageMoving());

		// Reset clears the tutorial key and returns to the title scene with 200 coins, with the
		// debug menu closed and Time.timeScale back at 1.
		TestGame.TapIn(lMenu, "ResetGame/Fire");
		TestGame.RunUntilSceneChanged();
		Assert.Equal(Game.Scene.TITLE, SceneManager.GetCurrentScene());
		Assert.False(PlayerPrefs.HasKey("Tutorial"));
		Assert.False(Tutorial.IsFinish());
		Assert.Equal(200, PlayCoin.Get());
		Assert.DoesNotContain("Menu_Debug", TestGame.OpenMenus());
		Assert.Equal(1f, Time.timeScale);

		// The next game runs the tutorial.
		TestGame.Tap("Button_Chapter1");
		TestGame.RunUntilMain();
		// RunUntil gives up after 10 s, so the tutorial dialog must open within that time.
		Assert.True(TestGame.RunUntil(() => TestGame.Menu<Dialog_Tutorial>("Dialog_Tutorial") != null, 10f));
	}


	[Fact]
	public void DebugRender_ShowsFrameStatistics()
	{
		Menu_Debug lMenu = OpenDebugMenu();

		TestGame.Tap("DebugRender");
		Menu_DebugRender lRender = TestGame.Menu<Menu_DebugRender>("Menu_DebugRender");
		Assert.True(lRender.IsBoot());
		Assert.Equal("True", lMenu.DebugRender.Text);
		// One UpdateFrameSpan of frames is run, so the statistics have had one span in which to be
		// filled in.
		Host.Frames(lRender.UpdateFrameSpan);

		// The target rate is a fixed 60.00. The measured rates only have to be numbers with two
		// decimals, such as 59.87, because frame times vary.
		Assert.Equal("60.00", lRender.FPSDefine.Text);
		Assert.Matches(@"^\d+\.\d\d$", lRender.FPSAverage.Text);
		Assert.Matches(@"^\d+\.\d\d$", lRender.FPSMin.Text);
		Assert.Matches(@"^\d+\.\d\d$", lRender.FPSMax.Text);

		TestGame.Tap("DebugRender");
		Assert.False(lRender.IsBoot());
		Assert.False(GameDebug.IsDebugRender());

		// Close returns to play.
		Assert.Equal(0f, Time.timeScale);
		TestGame.Tap("Close");
		Assert.False(lMenu.IsBoot());
		Assert.Equal(1f, Time.timeScale);
	}
}
