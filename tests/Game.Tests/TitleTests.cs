/*
 * Boots the game through the real boot prefab and the TestGame helpers, then checks what the title
 * shows, plays and accepts. The chapter tests write PlayerPrefs keys before TestGame.Restart,
 * because Restart keeps PlayerPrefs and the title reads them. Each test begins with Host.Reset and
 * cleared PlayerPrefs, either directly or through Boot or EnterMainSaved. The screen-size tests
 * put the screen back to 480x800 in finally, so later tests run at that size even when an assert
 * fails.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Boot, the title screen, the credits, the quit dialog, saving across a restart and the
/// resolution adaptation, through the real boot object and prefabs.
/// </summary>
public class TitleTests : GameTest
{
	private static Transform UIRoot()
	{
		return UI_Manager.GetInstance().transform;
	}

	[Fact]
	public void BootFadesThroughTheLoadingUIIntoTheTitle()
	{
		Host.Reset();
		PlayerPrefs.DeleteAll();
		// The boot is done by hand rather than through TestGame.Restart, so the test can watch the
		// frames of the scene change that Restart would run past.
		Object.Instantiate(Resources.Load(TestGame.BOOT_PREFAB, typeof(GameInitializer)));
		Host.Frame();
		Assert.True(SceneManager.IsChangeScene());
		// While a scene change is on, a second request is refused and returns false.
		Assert.False(SceneManager.RequestScene(Game.Scene.MAIN, false));

		bool lIsLoadingSeen = false;
		// The loop allows at most 30 seconds of frames at 60 a second, the same bound
		// RunUntilSceneChanged uses.
		for (int i = 0; i < 60 * 30 && SceneManager.IsChangeScene(); i++)
		{
			// The back key does nothing while the scene changes.
			Host.PressKey(KeyCode.Escape);
			Host.Frame();
			// UI_Loading exists only during the change, so the |= records that it was seen at
			// least once, and the assert at 537 checks that it is gone afterwards.
			lIsLoadingSeen |= UIRoot().FindChild("UI_Loading") != null;
		}

		Assert.True(lIsLoadingSeen);
		Assert.Null(UIRoot().FindChild("UI_Loading"));
		Assert.False(EL_ScreenFade.IsFading());
		Assert.Equal(Game.Scene.TITLE, SceneManager.GetCurrentScene());
		Assert.Equal(new List<string> { "Menu_Curtain", "Menu_Moire", "Menu_Title" }, TestGame.OpenMenus());
		Assert.Equal(GameStrings.GetString("Title_Copyrights"), TestGame.Menu<Menu_Title>("Menu_Title").CopyRightText.Text);
		Assert.Equal(1, TestGame.Playing("BGM", "BGM_001"));
		Assert.True(UI_Manager.IsQuitDialogEnable());
		// At the default 480x800 screen the root keeps a scale of one. Compare the 600x800 case at
		// 721.
		Assert.Equal(Vector3.one, UIRoot().localScale);
		// The title is not requested again, except as a reload.
		Assert.False(SceneManager.RequestScene(Game.Scene.TITLE, false));
	}

	[Fact]
	public void Chapter1StartsStory1AtItsSavedStage()
	{
		Host.Reset();
		PlayerPrefs.DeleteAll();
		// Keys ending in 0 hold the save that Button_Chapter1 reads.
		PlayerPrefs.SetInt("Stage0", 3);
		PlayerPrefs.SetInt("Chapter0", 2);
		PlayerPrefs.SetInt("LotteryCount0", 4);
		TestGame.Restart();
		// Set to true here so that the assert at 562 shows the chapter 1 tap clears it.
		ActerChanger.SetActorChange(true);

		TestGame.Tap("Button_Chapter1");

		Assert.False(ActerChanger.IsActorChange());
		Assert.Equal(3, StagesManager.GetStageID());
		Assert.Equal(2, StagesManager.GetChapterID());
		Assert.Equal(4, StagesManager.GetLotteryCount());
		Assert.True(SceneManager.IsChangeScene());
		Assert.Equal(Game.Scene.MAIN, SceneManager.GetRequestScene());
	}

	[Fact]
	public void ASavedStageOfZeroStartsAtTheFirstStage()
	{
		Host.Reset();
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt("Stage0", 0);
		PlayerPrefs.SetInt("Chapter0", 2);
		TestGame.Restart();

		TestGame.Tap("Button_Chapter1");

		// A saved Stage0 of 0 starts at stage 1 and ignores the saved Chapter0 of 2, which gives
		// chapter 0.
		Assert.Equal(1, StagesManager.GetStageID());
		Assert.Equal(0, StagesManager.GetChapterID());
	}

	[Fact]
	public void Chapter2ShowsOnceClearedWithANewBadgeUntilEntered()
	{
		TestGame.Boot();
		Menu_Title lTitle = TestGame.Menu<Menu_Title>("Menu_Title");
		Assert.NotEqual(Quaternion.identity, lTitle.SecondChapterButton.localRotation);
		Assert.Equal(0, lTitle.NewLocator.GetChildCount());
		// While chapter 2 is locked its button is rotated and not active, so the tap finds no
		// button.
		Assert.False(UIButton.Tap("Button_Chapter2"));

		// Keys ending in 1 hold chapter 2's save. They are written after Boot and read by the
		// Restart that keeps them.
		PlayerPrefs.SetInt("IsClear", 1);
		PlayerPrefs.SetInt("Stage1", 2);
		PlayerPrefs.SetInt("Chapter1", 1);
		PlayerPrefs.SetInt("LotteryCount1", 3);
		TestGame.Restart();
		lTitle = TestGame.Menu<Menu_Title>("Menu_Title");
		Assert.Equal(Quaternion.identity, lTitle.SecondChapterButton.localRotation);
		Assert.Equal("UI_New", lTitle.NewLocator.GetChild(0).name);

		TestGame.Tap("Button_Chapter2");
		Assert.True(ActerChanger.IsActorChange());
		Assert.Equal(2, StagesManager.GetStageID());
		Assert.Equal(1, StagesManager.GetChapterID());
		Assert.Equal(3, StagesManager.GetLotteryCount());
		Assert.Equal(Game.Scene.MAIN, SceneManager.GetRequestScene());

		TestGame.RunUntilSceneChanged();
		// Coming back to the title after entering chapter 2 once shows that the new badge is gone.
		Assert.True(SceneManager.RequestScene(Game.Scene.TITLE, false));
		TestGame.RunUntilSceneChanged();
		Assert.Equal(0, TestGame.Menu<Menu_Title>("Menu_Title").NewLocator.GetChildCount());
	}

	[Fact]
	public void CreditsRollTheCreditStringsAndGoBackToTheTitle()
	{
		TestGame.Boot();
		TestGame.Tap("Button_Credit");

		Assert.Equal(new List<string> { "Menu_Curtain", "Menu_Moire", "Menu_Credits" }, TestGame.OpenMenus());
		Menu_Credits lCredits = TestGame.Menu<Menu_Credits>("Menu_Credits");
		Assert.Equal(GameStrings.GetString("Credits_Title"), lCredits.Title.Text);
		Assert.Equal(GameStrings.GetString("Credits_Text_000"), lCredits.Texts[0].Text);
		Assert.False(lCredits.Texts[0].IsHidden());
		// A slot with no string is hidden.
		Assert.True(lCredits.Texts[lCredits.Texts.Length - 1].IsHidden());
		float lY = lCredits.Scroll.localPosition.y;
		TestGame.Run(1f);
		// ScrollSpeed is a distance per second, so one second of frames moves the roll by it,
		// checked to one decimal place.
		Assert.Equal(lY + lCredits.ScrollSpeed, lCredits.Scroll.localPosition.y, 1);

		TestGame.Tap("Button_Back");
		Assert.Equal(new List<string> { "Menu_Curtain", "Menu_Moire", "Menu_Title" }, TestGame.OpenMenus());
		TestGame.Tap("Button_Credit");
		Assert.Contains("Menu_Credits", TestGame.OpenMenus());
	}

	[Fact]
	public void TheRollRestartsHalfTheBaseHeightBelowTheCentreOnATallerScreen()
	{
		try
		{
			Host.SetScreen(960, 1600);
			TestGame.Boot();
			TestGame.Tap("Button_Credit");
			Transform lScroll = TestGame.Menu<Menu_Credits>("Menu_Credits").Scroll;

			float lY = lScroll.localPosition.y;
			// lY holds the previous frame's y, so the loop stops on the first frame whose y drops,
			// which is the restart of the roll. The loop allows at most 60 seconds of frames.
			for (int i = 0; i < 60 * 60 && lScroll.localPosition.y >= lY; i++)
			{
				lY = lScroll.localPosition.y;
				Host.Frame();
			}
			Assert.Equal(-UI_Manager.BASED_RESOLUTION.y * 0.5f, lScroll.localPosition.y);
		}
		finally
		{
			Host.SetScreen(480, 800);
		}
	}

	[Fact]
	public void EscapeAsksBeforeQuitting()
	{
		TestGame.Boot();
		Host.PressKey(KeyCode.Escape);
		Host.Frame();

		ELEZ_Dialog lDialog = TestGame.Menu<ELEZ_Dialog>("Dialog_Quit");
		Assert.True(lDialog.IsBoot());
		Assert.Equal(GameStrings.GetString("System_QuitMessage"), lDialog.transform.FindChild("Message").GetComponent<SpriteText>().Text);
		// The frontmost menu waits under the dialog.
		Menu_Title lTitle = TestGame.Menu<Menu_Title>("Menu_Title");
		// The title is disabled while the dialog is up and enabled again at 679 after No.
		Assert.False(lTitle.IsEnable());

		TestGame.Tap("No");
		Assert.False(lDialog.IsBoot());
		Assert.True(lTitle.IsEnable());
		Assert.False(Host.QuitCalled);

		Host.PressKey(KeyCode.Escape);
		Host.Frame();
		TestGame.Tap("Yes");
		Assert.True(Host.QuitCalled);
	}

	[Fact]
	public void ProgressSavedInOneRunIsThereInTheNext()
	{
		TestGame.EnterMainSaved(500);
		PlayCoin.Add(-10);
		// The quit from the main scene saves: 500 minus 10 gives 490 after the restart.
		Host.ApplicationQuit();

		TestGame.Restart();
		Assert.Equal(490, PlayCoin.Get());
	}

	[Fact]
	public void NothingIsSavedOnTheTitle()
	{
		Host.Reset();
		PlayerPrefs.DeleteAll();
		TestGame.SaveAfterTutorial(500, 1, 1);
		TestGame.Restart();
		PlayCoin.Add(-10);
		// The same steps on the title save nothing, so the restart still reads the 500 written by
		// SaveAfterTutorial.
		Host.ApplicationQuit();

		TestGame.Restart();
		Assert.Equal(500, PlayCoin.Get());
	}

	[Fact]
	public void TheUIRootIsScaledToTheScreensAspectAndTheTextsKeepTheirShape()
	{
		try
		{
			Host.SetScreen(600, 800);
			TestGame.Boot();

			// On a 600x800 screen against the 480x800 default, x scales by 600/480 = 1.25 and y by
			// 800/800 = 1. The texts scale x by 1/1.25 = 0.8 to undo the stretch.
			Assert.Equal(new Vector3(1.25f, 1f, 1f), UIRoot().localScale);
			Assert.Equal(0.8f, TestGame.Menu<Menu_Title>("Menu_Title").CopyRightText.transform.localScale.x, 4);
		}
		finally
		{
			Host.SetScreen(480, 800);
		}
	}
}
