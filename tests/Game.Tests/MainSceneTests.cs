/*
 * Drives the main scene through the TestGame and Host helpers and checks what the player sees and
 * what is saved. On entry it checks the stage, music, progress lamps and pusher. It then covers
 * Menu_Main's HUD values, the sliding button bar, the return to the title, a child menu pausing
 * play, the first-start tutorial and the countdown before the first chapter. Each test enters the
 * scene itself, from a save set up by EnterMainSaved or through EnterMain or EnterPlay. It then
 * advances time with Host.Seconds, Host.Frames, TestGame.Run or RunRealSeconds before asserting.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The main scene: entering it, Menu_Main's HUD and button bar, pausing under a child menu, the
/// tutorial and the chapter-opening countdown.
/// </summary>
public class MainSceneTests : GameTest
{
	/// <summary>
	/// Reads the SpriteText on aComponent's game object, so CoinCount, CoinWait and any other
	/// component passed here must carry one.
	/// </summary>
	private static string Text(Component aComponent)
	{
		return aComponent.GetComponent<SpriteText>().Text;
	}

	[Fact]
	public void EnteringMainShowsTheSavedChapterWithItsStageBgmPusherAndHud()
	{
		// A save with 150 coins at stage 2, chapter 1. No TapHere tap is made, yet the pusher is
		// expected to move within half a second.
		TestGame.EnterMainSaved(150, 2, 1);

		StagesManager lStages = TestGame.Stages();
		Assert.Equal(1, lStages.StageLocatorCenter.childCount);
		// The stage model is the single child of StageLocatorCenter, and its name begins with the
		// two-digit stage number.
		Assert.StartsWith("StageAngle_02", lStages.StageLocatorCenter.GetChild(0).name);
		Assert.Equal(1, TestGame.Playing("BGM", "BGM_003"));
		// Chapter 2-1 lights three progress lamps.
		Transform lLamps = lStages.GetComponentInChildren<ProgressLights>().transform;
		// Lamps are counted by locator: locator3 holds a light and locator4 none, so the third
		// lamp is the last one lit.
		Assert.Equal(1, lLamps.FindChild("locator3").childCount);
		Assert.Equal(0, lLamps.FindChild("locator4").childCount);

		Transform lPusher = lStages.GetComponentInChildren<PusherController>().transform;
		float lZ = lPusher.position.z;
		Host.Seconds(0.5f);
		Assert.NotEqual(lZ, lPusher.position.z);

		Menu_Main lMenu = TestGame.MainMenu();
		Assert.Equal("150", Text(lMenu.CoinCount));
		// The drop wait is only checked to lie between 1 and 20, not to hold an exact value.
		Assert.InRange(int.Parse(Text(lMenu.CoinWait)), 1, 20);
		Assert.Equal("1", lMenu.LevelText.Text);
	}

	[Fact]
	public void TheHudFollowsCoinsWaitLevelLotteriesIngotsAndItemTimers()
	{
		// aKeys seeds PlayerPrefs before the scene reads them: two gold ingots and 19 exp, one
		// short of level 2.
		TestGame.EnterMainSaved(150, aKeys: () =>
		{
			PlayerPrefs.SetInt("GoldIngot_Count", 2);
			PlayerPrefs.SetInt("Exp", 19);
		});
		TestGame.Tap("TapHere");
		Menu_Main lMenu = TestGame.MainMenu();
		Transform lGaugeBar = lMenu.LevelGauge.transform.GetChild(0);
		// The gauge bar's x scale shows level progress: 19 of 20 exp gives 0.95, compared to three
		// decimals.
		Assert.Equal(0.95f, lGaugeBar.localScale.x, 3);
		Assert.True(lMenu.GoldIngot.GetState());
		Assert.Equal("2", Text(lMenu.GoldIngot.GetComponentInChildren<NumberAnimation>()));

		// A drop at x 240 costs one coin, taking 150 to 149. Below 200 coins the wait plate stays
		// unrotated.
		TestGame.DropCoinAt(240f);
		Host.Seconds(1f);
		Assert.Equal("149", Text(lMenu.CoinCount));
		Assert.Equal(Quaternion.identity, lMenu.CoinWait.transform.localRotation);

		// The 20th exp point: level 2.
		TestGame.Arrive(TestGame.LastCoin(CoinPoolManager.NORMAL));
		// The arriving coin pays back one coin, bringing the count to 150, and the level-up
		// empties the gauge to 0.
		Host.Seconds(1f);
		Assert.Equal("150", Text(lMenu.CoinCount));
		Assert.Equal("2", lMenu.LevelText.Text);
		Assert.Equal(0f, lGaugeBar.localScale.x, 3);

		// Three goddess coins: one lottery starts, two wait.
		for (int i = 0; i < 3; i++)
		{
			TestGame.Arrive(TestGame.TakeCoin(CoinPoolManager.GODDESS));
		}
		// Half a second lets all three arrivals register before the lottery counters are read.
		Host.Seconds(0.5f);
		Assert.True(lMenu.LotteryCounter[1].GetState());
		Assert.False(lMenu.LotteryCounter[2].GetState());

		Items.UseItem("item_heal");
		Host.Seconds(1.5f);
		Assert.False(lMenu.ItemStatus[(int)ItemType.FEVER].GetState());
		// item_heal lights only the HEAL status, not FEVER, and its timer is read from the
		// SpriteText under it after 1.5 s.
		Assert.True(lMenu.ItemStatus[(int)ItemType.HEAL].GetState());
		Assert.Equal("14:58", Text(lMenu.ItemStatus[(int)ItemType.HEAL].GetComponentInChildren<SpriteText>()));

		// 200 coins or more: the wait plate turns edge-on.
		Items.UseItem("coin_500");
		TestGame.RunRealSeconds(1.1f);
		Assert.Equal(Quaternion.Euler(0f, 90f, 0f), lMenu.CoinWait.transform.localRotation);
	}

	[Fact]
	public void MenuSwitchSlidesTheButtonBarOutAndItHidesAfterThreeSeconds()
	{
		TestGame.EnterPlay();
		Menu_Main lMenu = TestGame.MainMenu();
		// The bar rests at y 64. After MenuSwitch and a second of sliding, button 0 stands at -80
		// and button 4 at -308, so the buttons end at different heights.
		Assert.Equal(64f, lMenu.MoveButtons[0].localPosition.y);

		TestGame.Tap("MenuSwitch");
		Host.Seconds(1f);
		Assert.Equal(-80f, lMenu.MoveButtons[0].localPosition.y);
		Assert.Equal(-308f, lMenu.MoveButtons[4].localPosition.y);

		// Three real seconds pass before the bar hides, and the extra second lets every button
		// slide back to 64.
		TestGame.RunRealSeconds(3f);
		Host.Seconds(1f);
		foreach (Transform lButton in lMenu.MoveButtons)
		{
			Assert.Equal(64f, lButton.localPosition.y);
		}
	}

	[Fact]
	public void ButtonTitleAsksAndOnYesSavesAndReturnsToTheTitle()
	{
		TestGame.EnterPlay(150);
		// The dropped coin takes the count to 149, which is the value the title return must save
		// under Gold_Count.
		TestGame.DropCoinAt(240f);

		TestGame.Tap("Button_Title");
		Assert.Contains("Dialog_Common", TestGame.OpenMenus());
		TestGame.Tap("Yes");
		// RunUntilSceneChanged lets the Yes answer finish saving and loading before the scene and
		// PlayerPrefs are read.
		TestGame.RunUntilSceneChanged();

		Assert.Equal(Game.Scene.TITLE, SceneManager.GetCurrentScene());
		Assert.Equal(149, PlayerPrefs.GetInt("Gold_Count", 0));
	}

	[Fact]
	public void AChildMenuPausesTheGameAndClosingItResumes()
	{
		TestGame.EnterPlay(150);
		Transform lPusher = TestGame.Stages().GetComponentInChildren<PusherController>().transform;

		TestGame.Tap("Button_Help");

		Assert.Contains("Menu_Help", TestGame.OpenMenus());
		// While Menu_Help is up, the time scale is 0 and both the coin generator and the get area
		// are disabled.
		Assert.Equal(0f, Time.timeScale);
		Assert.False(GameObject.FindWithTag("CoinGenerator").GetComponent<CoinGenerator>().enabled);
		Assert.False(TestGame.GetArea().enabled);
		float lZ = lPusher.position.z;
		// A drop while paused must not cost a coin, and the pusher must not move over ten frames.
		TestGame.DropCoinAt(240f);
		Host.Frames(10);
		Assert.Equal(lZ, lPusher.position.z);
		Assert.Equal(150, PlayCoin.Get());

		TestGame.Tap("Button_Back");

		Assert.DoesNotContain("Menu_Help", TestGame.OpenMenus());
		// Button_Back restores time scale 1 and the get area. The next drop then costs one coin,
		// and the pusher has left the z recorded while paused.
		Assert.Equal(1f, Time.timeScale);
		Assert.True(TestGame.GetArea().enabled);
		TestGame.DropCoinAt(240f);
		Assert.Equal(149, PlayCoin.Get());
		Assert.NotEqual(lZ, lPusher.position.z);
	}

	//---- tutorial

	/// <summary>
	/// Waits for the tutorial dialog with message aIndex and closes it with a tap.
	/// </summary>
	private static void CloseMessage(int aIndex)
	{
		// Polls for up to 10 s for a booted Dialog_Tutorial and fails with the message index if
		// none appears.
		Assert.True(TestGame.RunUntil(() => IsShown(TestGame.Menu<Dialog_Tutorial>("Dialog_Tutorial")), 10f), "no tutorial message " + aIndex);
		Dialog_Tutorial lDialog = TestGame.Menu<Dialog_Tutorial>("Dialog_Tutorial");
		// The key pads the index to three digits; for example, 5 gives TutorialMessage_005.
		string lMessage = GameStrings.GetString(string.Format("TutorialMessage_{0:000}", aIndex));
		Assert.Equal(lMessage, lDialog.Message.Text);
		// The touch at (240, 100) comes only after the message has been shown for 0.6 s.
		TestGame.Run(0.6f);
		TestGame.Touch(240f, 100f);
		// Closed (the next message may already be up in it).
		Assert.True(!lDialog.IsBoot() || lDialog.Message.Text != lMessage, "message " + aIndex + " did not close");
	}

	private static bool IsShown(Dialog_Tutorial aDialog)
	{
		// Null-safe, because RunUntil may poll before the dialog exists.
		return aDialog != null && aDialog.IsBoot();
	}

	[Fact]
	public void AFirstStartRunsTheTutorialThenSavesAndStartsChapterOne()
	{
		// EnterMain with no save starts the tutorial, and its messages are closed in order from 0.
		TestGame.EnterMain();
		Menu_Main lMenu = TestGame.MainMenu();
		CloseMessage(0);
		CloseMessage(1);
		CloseMessage(2);

		// Tap here, then 5 s of free drops.
		Assert.True(TestGame.RunUntil(() => lMenu.IsTapHereEffect(), 5f));
		TestGame.Tap("TapHere");
		TestGame.Run(1f);
		// The first drop after TapHere leaves the count at 200. The coin it drops is kept to show
		// later that it does not count.
		TestGame.DropCoinAt(240f);
		Assert.Equal(200, PlayCoin.Get());
		Transform lFreeCoin = TestGame.LastCoin(CoinPoolManager.NORMAL);
		Assert.True(lFreeCoin.gameObject.active);

		CloseMessage(3);
		// The arrow appears under Anchor_BottomCenter after message 3 and under Anchor_TopLeft
		// after message 5.
		Assert.NotNull(lMenu.Anchor_BottomCenter.FindChild("TutorialArrow"));
		CloseMessage(4);
		CloseMessage(5);
		Assert.NotNull(lMenu.Anchor_TopLeft.FindChild("TutorialArrow"));
		CloseMessage(6);
		CloseMessage(7);
		CloseMessage(8);

		// Only the tutorial's own coins move it on, and no coin pays.
		TestGame.Arrive(lFreeCoin);
		// The free coin arriving leaves IsTutorialGetCoin false. The phantom coin sets it within
		// 20 s, yet coins stay at 200 and exp at 0.
		TestGame.Run(1f);
		Assert.False(GetAreaController.IsTutorialGetCoin());
		TestGame.Arrive(TestGame.LastCoin(CoinPoolManager.PHANTOM));
		Assert.True(TestGame.RunUntil(() => GetAreaController.IsTutorialGetCoin(), 20f), "the mask coin did not count");
		Assert.Equal(200, PlayCoin.Get());
		Assert.Equal(0, Level.GetExp());

		CloseMessage(9);
		CloseMessage(10);
		CloseMessage(11);
		TestGame.Arrive(TestGame.LastCoin(CoinPoolManager.GODDESS));
		// The goddess coin gets 30 s to count, longer than the 20 s given to the phantom coin.
		Assert.True(TestGame.RunUntil(() => GetAreaController.IsTutorialGetCoin(), 30f), "the goddess coin did not count");

		CloseMessage(12);
		CloseMessage(13);
		// The Tutorial key is still unset here, so GetInt returns its -1 default.
		Assert.Equal(-1, PlayerPrefs.GetInt("Tutorial", -1));

		// The countdown from 10, then chapter 1-0 starts and the save is written.
		TestGame.Run(12f);
		// Twelve seconds cover the countdown from 10. After it, the Tutorial key is 1, stage and
		// chapter are both 1, and Chapter0 is set.
		Assert.True(Tutorial.IsFinish());
		Assert.Equal(1, PlayerPrefs.GetInt("Tutorial", 0));
		Assert.Equal(1, StagesManager.GetStageID());
		Assert.Equal(1, StagesManager.GetChapterID());
		Assert.Equal(1, PlayerPrefs.GetInt("Chapter0", 0));
	}

	/// <summary>
	/// The digits a UI_String shows: under each locator (the last digit first) the one digit
	/// sprite whose renderer is on.
	/// </summary>
	private static string ShownDigits(UI_String aString)
	{
		// Digits are prepended, so the first locator's digit ends up last; locators showing 0 then
		// 1 give "10". Each digit is the first character of the enabled sprite's name, and a
		// locator with no enabled sprite adds nothing.
		string lDigits = string.Empty;
		foreach (Transform lLocator in aString.Locators)
		{
			foreach (Transform lDigit in lLocator)
			{
				if (lDigit.GetComponent<Renderer>().enabled)
				{
					lDigits = lDigit.name.Substring(0, 1) + lDigits;
				}
			}
		}
		return lDigits;
	}

	[Fact]
	public void ASaveAtChapterOneZeroCountsDownAfterTapHereThenStartsIt()
	{
		TestGame.EnterMainSaved(200, 1, 0);

		// TapHere alone does not start the chapter: stage 1, chapter 0 stays until the countdown
		// ends.
		TestGame.Tap("TapHere");
		Assert.Equal(1, StagesManager.GetStageID());
		Assert.Equal(0, StagesManager.GetChapterID());
		TestGame.Run(2.5f);
		UI_String lCountdown = TestGame.MainMenu().transform.FindChild("UI_String").GetComponent<UI_String>();
		Assert.Equal("10", ShownDigits(lCountdown));
		// A child menu opened and closed in it leaves the pusher and the drops stopped.
		Transform lPusher = TestGame.Stages().GetComponentInChildren<PusherController>().transform;
		float lZ = lPusher.position.z;
		// Opening and closing Menu_Help during the countdown must leave play stopped: the pusher
		// keeps its z and the drop costs nothing.
		TestGame.Tap("Button_Help");
		TestGame.Tap("Button_Back");
		TestGame.DropCoinAt(240f);
		Host.Frames(10);
		Assert.Equal(lZ, lPusher.position.z);
		Assert.Equal(200, PlayCoin.Get());
		TestGame.Run(5f);
		// Five more seconds take the countdown display from 10 to 5.
		Assert.Equal("5", ShownDigits(lCountdown));

		// 8.5 s more runs past zero. Chapter 1 starts, no UI_String child remains and drops cost
		// one coin again.
		TestGame.Run(8.5f);
		Assert.Equal(1, StagesManager.GetChapterID());
		Assert.Null(TestGame.MainMenu().transform.FindChild("UI_String"));
		TestGame.DropCoinAt(240f);
		Assert.Equal(199, PlayCoin.Get());
	}
}
