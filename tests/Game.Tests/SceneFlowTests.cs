using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The scene change (SceneManager over EL_FSM and EL_ScreenFade), frame by frame.
/// </summary>
public class SceneFlowTests : GameTest
{
	private static bool IsUp(Transform aRoot, string aChild)
	{
		return aRoot.FindChild(aChild) != null;
	}

	[Fact]
	public void MainToTitleRunsInOrderAndRefusesASecondRequest()
	{
		TestGame.Boot();
		TestGame.Tap("Button_Chapter1");
		TestGame.RunUntilSceneChanged();
		Transform lUI = UI_Manager.GetInstance().transform;
		Transform lMainRoot = SceneManager.GetInstance().transform.FindChild("MAIN");
		Assert.True(lMainRoot.childCount > 0);

		Assert.True(SceneManager.RequestScene(Game.Scene.TITLE, false));
		Assert.False(SceneManager.RequestScene(Game.Scene.MAIN, true));
		Assert.True(EL_ScreenFade.IsFading());

		Assert.False(IsUp(lUI, "UI_Loading"));

		// Each step in the order it is first seen, one frame at a time.
		List<string> lSeen = new List<string>();
		for (int lFrame = 0; lFrame < 60 * 30 && SceneManager.IsChangeScene(); lFrame++)
		{
			Host.Frame();
			bool lIsLoading = IsUp(lUI, "UI_Loading");
			ELEZ_Menu lTitle = TestGame.Menu<ELEZ_Menu>("Menu_Title");
			Mark(lSeen, "loading UI", lIsLoading);
			Mark(lSeen, "old scene gone", lMainRoot.childCount == 0);
			Mark(lSeen, "title built", lTitle != null && lTitle.IsBoot());
			if (Mark(lSeen, "loading UI gone", !lIsLoading && lSeen.Contains("loading UI")))
			{
				Assert.True(EL_ScreenFade.IsFading(), "the last fade-in starts as the loading UI goes");
			}
		}

		Assert.False(SceneManager.IsChangeScene());
		Assert.Equal(Game.Scene.TITLE, SceneManager.GetCurrentScene());
		Assert.False(EL_ScreenFade.IsFading());
		Assert.Equal(new List<string> { "loading UI", "old scene gone", "title built", "loading UI gone" }, lSeen);
	}

	/// <summary>Notes aStep the first frame aIsNow holds; true on that frame.</summary>
	private static bool Mark(List<string> aSeen, string aStep, bool aIsNow)
	{
		if (!aIsNow || aSeen.Contains(aStep))
		{
			return false;
		}
		aSeen.Add(aStep);
		return true;
	}
}
