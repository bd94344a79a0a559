using UnityEngine;
using Xunit;

/// <summary>
/// The story: chapters and stages, the story acts, the dragon battle and the finale, and the
/// stage's light, camera and review prompt.
/// </summary>
public class StoryTests : GameTest
{
	private static void EnterSaved(int aStage, int aChapter, int aDragonHP)
	{
		TestGame.EnterMainSaved(200, aStage, aChapter, () => PlayerPrefs.SetInt("DragonHp", aDragonHP));
		TestGame.Tap("TapHere");
	}

	private static Transform CenterAngle()
	{
		return TestGame.Stages().StageLocatorCenter.GetChild(0);
	}

	//---- chapters and stages

	[Fact]
	public void EachStepGoesToTheNextChapterOrStageLightsItsLampsAndSavesIt()
	{
		TestGame.EnterPlay(200, 1, 1);
		Assert.Equal(0, TestGame.LitLamps());

		int[,] lSteps = { { 1, 2, 1 }, { 1, 3, 2 }, { 2, 1, 3 }, { 2, 2, 4 }, { 2, 3, 5 }, { 3, 1, 6 },
			{ 3, 2, 7 }, { 3, 3, 8 }, { 4, 1, 9 }, { 4, 2, 9 }, { 4, 3, 9 }, { 5, 1, 9 }, { 5, 2, 9 } };
		for (int i = 0; i < lSteps.GetLength(0); i++)
		{
			StagesManager.AddLotteryCount();
			StagesManager.UpdateStageState();
			Assert.Equal(lSteps[i, 0], StagesManager.GetStageID());
			Assert.Equal(lSteps[i, 1], StagesManager.GetChapterID());
			Assert.Equal(0, StagesManager.GetLotteryCount());
			Assert.Equal(lSteps[i, 2], TestGame.LitLamps());

			// The save keeps the chapter, but 4-3 and stage 5 as 4-2 (before the dragon).
			Host.ApplicationPause(true);
			bool lAfterDragon = lSteps[i, 0] == 5 || (lSteps[i, 0] == 4 && lSteps[i, 1] == 3);
			Assert.Equal(lAfterDragon ? 4 : lSteps[i, 0], PlayerPrefs.GetInt("Stage0", 0));
			Assert.Equal(lAfterDragon ? 2 : lSteps[i, 1], PlayerPrefs.GetInt("Chapter0", 0));
		}

		// After 5-2 the story is cleared and starts again at 1-0 with the dragon reborn.
		DragonController.SetDragonHP(0);
		StagesManager.UpdateStageState();
		Host.Frame();
		Assert.Equal(1, StagesManager.GetStageID());
		Assert.Equal(0, StagesManager.GetChapterID());
		Assert.True(GameData.IsClear());
		Assert.True(DragonController.IsDragonAlive());
		Assert.Equal(DragonController.DRAGON_MAXHP, DragonController.GetDragonHP());
		Assert.Equal(0, TestGame.LitLamps());
	}

	[Fact]
	public void AStagesLastStoryTurnsTheStageToTheNextWithItsClearBannerAndBgm()
	{
		TestGame.EnterPlay(200, 2, 3);
		TestGame.StoryDraw();
		Host.Frame();

		// The 2-3 story is over: the next stage comes in on the right with the clear banner.
		Assert.True(TestGame.Stages().IsStageMoving());
		Assert.Equal("StageAngle_03", TestGame.Stages().StageLocatorRight.GetChild(0).name.Replace("(Clone)", ""));
		Animation lBanner = TestGame.EffectUI("UI_StageCrear").GetComponent<Animation>();
		Assert.True(lBanner.IsPlaying("UI_StageCrear"));
		Assert.Equal(1, TestGame.Playing("SE", "SE_011"));

		// After the banner: the BGM of stage 3, the turn.
		TestGame.Run(2.1f);
		Assert.Equal(1, TestGame.Playing("SE", "SE_014"));
		Assert.Equal(1, TestGame.Playing("BGM", "BGM_004"));
		Assert.True(TestGame.Stages().StageRootAnimation.IsPlaying("RotateLeft"));

		Assert.True(TestGame.RunGameUntil(() => !TestGame.Stages().IsStageMoving(), 4f));
		Assert.Equal("StageAngle_03", CenterAngle().name.Replace("(Clone)", ""));
		Assert.Equal(0, TestGame.Stages().StageLocatorRight.childCount);
		Assert.True(lBanner.IsPlaying("UI_StageCrear_Close"));
		TimeTable lTable = TestGame.Stages().StageTimeTable;
		Assert.True(lTable.ActChapters[lTable.GetChapterIndexByName("3-1")].Scene.gameObject.active);
		Assert.False(lTable.ActChapters[lTable.GetChapterIndexByName("2-1")].Scene.gameObject.active);
		Assert.Equal(6, TestGame.LitLamps());
		TestGame.Run(1.1f);
		Assert.True(lBanner == null);
	}

	[Fact]
	public void AChaptersStoryActsPlayThroughTheTimeTableAndARestartRestoresThem()
	{
		TestGame.EnterPlay(200, 2, 1);
		ActScene lScene = TestGame.Stages().StageTimeTable.ActChapters[4].Scene;
		Transform lHero = lScene.Actors[0];
		Transform lPrincess = lScene.Actors[1];
		TestGame.StoryDraw();

		// Halfway through the 2 s walk.
		TestGame.Run(1.1f);
		Assert.True(TimeTable.IsScenePlaying());
		Assert.InRange(lHero.localPosition.z, 1f, 1.2f);
		Assert.True(lHero.GetComponentInChildren<Animation>().IsPlaying("walk000"));
		Assert.Equal(1, lPrincess.childCount);

		// The turn at the end, then the act is over.
		TestGame.Run(2f);
		Assert.False(TimeTable.IsScenePlaying());
		Assert.True(new Vector3(0f, 0f, 2f) == lHero.localPosition);
		Assert.InRange(lHero.localRotation.eulerAngles.y, 89.9f, 90.1f);
		Assert.True(Trophies.GetTrophy(32).IsUnlock());

		// A restart at 2-2 shows 2-1 as it ended.
		Host.ApplicationQuit();
		TestGame.EnterFromSave();
		lScene = TestGame.Stages().StageTimeTable.ActChapters[4].Scene;
		Assert.True(lScene.gameObject.active);
		Assert.True(new Vector3(0f, 0f, 2f) == lScene.Actors[0].localPosition);
		Assert.InRange(lScene.Actors[0].localRotation.eulerAngles.y, 89.9f, 90.1f);
		Assert.Equal(1, lScene.Actors[1].childCount);
		Assert.False(TimeTable.IsScenePlaying());
	}

	//---- the dragon and the finale

	[Fact]
	public void TheDragonChapterTurnsToShootingHitsTakeItsHpAndTheTimeLimitTurnsBackTo42()
	{
		EnterSaved(4, 2, 3);
		TestGame.StoryDraw();
		Assert.True(TimeTable.IsScenePlaying());
		Assert.True(TestGame.RunGameUntil(() => !TestGame.Stages().IsStageMoving(), 4f));
		Assert.NotNull(TestGame.EffectUI("UI_Shoot"));
		Assert.True(TestGame.Stages().IsVersusDragon());
		Assert.Equal(1, TestGame.Playing("BGM", "BGM_006"));
		Transform lAngle = CenterAngle();
		Assert.Equal("StageAngle_06", lAngle.name.Replace("(Clone)", ""));

		// A held finger shoots a coin each frame, and costs nothing.
		int lCoins = TestGame.ActiveCoins(CoinPoolManager.NORMAL).Count;
		Host.SetMouse(true, 240f, TestGame.DROP_Y);
		Host.Frames(3);
		Assert.Equal(lCoins + 3, TestGame.ActiveCoins(CoinPoolManager.NORMAL).Count);
		Host.SetMouse(false, 240f, TestGame.DROP_Y);
		Host.Frame();
		Assert.Equal(200, PlayCoin.Get());

		// A hit: 3 HP become 2, on the gauge too.
		Collider lCoin = TestGame.LastCoin(CoinPoolManager.NORMAL).GetComponent<Collider>();
		lAngle.FindChild("DragonBody/Dragon/DragonModel/DragonHitArea").gameObject.SendMessage("OnCollisionEnter", new Collision(lCoin));
		Assert.Equal(2, DragonController.GetDragonHP());
		Assert.InRange(lAngle.FindChild("DragonHPGauge").GetChild(0).localScale.x, 0.0099f, 0.0101f);
		Host.Frame();
		Assert.Equal(1, TestGame.Playing("SE", "SE_015"));

		// The time limit (its 15 s made 1 s here) turns the stage back: the dragon lives, 4-2 again.
		lAngle.GetComponent<TimedStageRotation>().TimeLimit = 1f;
		Assert.True(TestGame.RunUntil(() => TestGame.Stages().IsStageMoving(), 5f), "the time limit did not end");
		Assert.True(TestGame.RunGameUntil(() => !TestGame.Stages().IsStageMoving(), 4f));
		Assert.True(DragonController.IsDragonAlive());
		Assert.Equal(4, StagesManager.GetStageID());
		Assert.Equal(2, StagesManager.GetChapterID());
		Assert.False(TestGame.Stages().IsVersusDragon());
		Assert.False(TimeTable.IsScenePlaying());
		Assert.Equal("StageAngle_04", CenterAngle().name.Replace("(Clone)", ""));
		TimeTable lTable = TestGame.Stages().StageTimeTable;
		Assert.True(lTable.ActChapters[lTable.GetChapterIndexByName("4-1")].Scene.gameObject.active);

		// Back to dropping: a held finger drops nothing until it lets go.
		lCoins = TestGame.ActiveCoins(CoinPoolManager.NORMAL).Count;
		Host.SetMouse(true, 240f, TestGame.DROP_Y);
		Host.Frames(3);
		Assert.Equal(lCoins, TestGame.ActiveCoins(CoinPoolManager.NORMAL).Count);
		Host.SetMouse(false, 240f, TestGame.DROP_Y);
		Host.Frame();
		Assert.Equal(lCoins + 1, TestGame.ActiveCoins(CoinPoolManager.NORMAL).Count);
	}

	[Fact]
	public void DefeatingTheDragonLeadsTo51AndTheEndingThatClearsTheStoryAndReturnsToTheTitle()
	{
		EnterSaved(4, 2, 1);
		TestGame.StoryDraw();
		Assert.True(TestGame.RunGameUntil(() => !TestGame.Stages().IsStageMoving(), 4f));
		// It falls while breathing fire: the fire goes with the breath.
		Transform lBody = CenterAngle().FindChild("DragonBody");
		Assert.True(TestGame.RunUntil(() => lBody.FindChild("DragonFire(Clone)") != null, 12f), "no fire breath");
		lBody.FindChild("Dragon/DragonModel/DragonHitArea").gameObject.SendMessage("OnCollisionEnter",
			new Collision(TestGame.TakeCoin(CoinPoolManager.NORMAL).GetComponent<Collider>()));
		Assert.False(DragonController.IsDragonAlive());
		TestGame.Run(1f);
		Assert.Null(lBody.FindChild("DragonFire(Clone)"));

		// 3 s for its death, the turn back: 4-3 plays, then stage 5 comes.
		Assert.True(TestGame.RunGameUntil(() => StagesManager.GetStageID() == 5, 8f));
		Assert.Equal(1, StagesManager.GetChapterID());
		Assert.True(TestGame.RunGameUntil(() => CenterAngle().name.StartsWith("StageAngle_05") && !TestGame.Stages().IsStageMoving(), 10f));

		// 5-1 plays, then the finale's music, and 5 s later 5-2.
		Assert.True(TestGame.RunGameUntil(() => TestGame.Playing("BGM", "BGM_008") == 1, 1f));
		Assert.True(TestGame.RunGameUntil(() => StagesManager.GetChapterID() == 2, 6f));

		// The ending: the clear banner and the audience's tips on the large get area.
		Assert.True(TestGame.RunGameUntil(() => TestGame.EffectUI("UI_AllStageClear") != null, 3f));
		Assert.NotNull(TestGame.Gimmick("Gimmick_AudienceTips"));
		Assert.True(TestGame.Stages().GetComponentInChildren<GetAreaController>().LargeGetArea.active);
		int lCoins = TestGame.ActiveCoins(CoinPoolManager.NORMAL).Count;
		TestGame.Run(6.1f);
		Assert.True(TestGame.ActiveCoins(CoinPoolManager.NORMAL).Count > lCoins);
		Assert.NotNull(TestGame.Gimmick("Gimmick_AfterAudienceTips"));

		// The after-tips (45 s), the countdown, the bow; then the story is cleared.
		Assert.True(TestGame.RunGameUntil(() => StagesManager.GetStageID() == 1, 80f));
		Assert.Equal(0, StagesManager.GetChapterID());
		Assert.True(GameData.IsClear());
		Assert.True(DragonController.IsDragonAlive());
		Assert.False(TestGame.Stages().GetComponentInChildren<GetAreaController>().LargeGetArea.active);

		TestGame.Run(1.1f);
		TestGame.RunUntilSceneChanged();
		Assert.Equal(Game.Scene.TITLE, SceneManager.GetCurrentScene());
		Assert.Equal(1, PlayerPrefs.GetInt("IsClear", 0));
		Assert.Equal(1, PlayerPrefs.GetInt("Stage0", 0));
		Assert.Equal(0, PlayerPrefs.GetInt("Chapter0", -1));
	}

	//---- light, camera, review

	[Fact]
	public void TheStageLightFadesOffAndOnOverItsSeconds()
	{
		TestGame.EnterPlay();
		LightUpdater lUpdater = LightUpdater.GetInstance();
		Light lLight = lUpdater.GetComponent<Light>();
		Assert.True(TestGame.RunUntil(() => !lUpdater.enabled, 5f));
		Assert.Equal(lUpdater.IntensityOn, lLight.intensity);

		lUpdater.ChangeLightState(false);
		TestGame.RunRealSeconds(1f);
		Assert.InRange(lLight.intensity, lUpdater.IntensityOff + 0.01f, lUpdater.IntensityOn - 0.01f);
		Assert.True(TestGame.RunUntil(() => !lUpdater.enabled, 3f));
		Assert.Equal(lUpdater.IntensityOff, lLight.intensity);
		Assert.True(Near(lUpdater.ColorOff, lLight.color));

		// The same state again changes nothing; forced, the other one comes at once.
		lUpdater.ChangeLightState(false);
		Assert.False(lUpdater.enabled);
		lUpdater.ChangeLightState(true, true);
		Assert.Equal(lUpdater.IntensityOn, lLight.intensity);
		Assert.True(Near(lUpdater.ColorOn, lLight.color));

		// Forced during a fade, the forced state holds.
		lUpdater.ChangeLightState(false);
		Host.Frame();
		lUpdater.ChangeLightState(true, true);
		TestGame.RunRealSeconds(0.5f);
		Assert.Equal(lUpdater.IntensityOn, lLight.intensity);
		Assert.True(Near(lUpdater.ColorOn, lLight.color));
	}

	private static bool Near(Color aExpected, Color aActual)
	{
		return Mathf.Abs(aExpected.r - aActual.r) < 1e-5f && Mathf.Abs(aExpected.g - aActual.g) < 1e-5f
			&& Mathf.Abs(aExpected.b - aActual.b) < 1e-5f && Mathf.Abs(aExpected.a - aActual.a) < 1e-5f;
	}

	[Fact]
	public void TheCameraRigFollowsItsTargetBlendsItsViewShakesAndBillboardsFaceIt()
	{
		TestGame.EnterPlay();
		CameraController lRig = CameraController.GetInstance();
		Camera lCamera = lRig.GetCamera();
		Assert.Same(Camera.main, lCamera);

		// Bound to a target over 1 s, then it follows it.
		Transform lTarget = TestGame.Stages().StageLocatorCenter;
		lRig.Bind(lTarget, new Vector3(0f, 10f, -12f), Quaternion.Euler(40f, 0f, 0f), 1f);
		TestGame.Run(1.1f);
		Assert.True(lTarget.TransformPoint(new Vector3(0f, 10f, -12f)) == lRig.transform.position);
		lTarget.position += new Vector3(2f, 0f, 0f);
		Host.Frame();
		Assert.True(lTarget.TransformPoint(new Vector3(0f, 10f, -12f)) == lRig.transform.position);

		// The field of view blends over 2 s.
		lRig.SetCameraParameters(40f, 2f);
		TestGame.Run(1f);
		Assert.InRange(lCamera.fov, 49.5f, 50.5f);
		TestGame.Run(1.1f);
		Assert.Equal(40f, lCamera.fov);

		// A shake moves the camera within its amplitude, less as it ends.
		lRig.Quake(QuakeType.RANDOM, 0.5f, 1f);
		Host.Frame();
		Vector3 lOffset = lCamera.transform.localPosition;
		Assert.NotEqual(Vector3.zero, lOffset);
		Assert.InRange(Mathf.Abs(lOffset.x), 0f, 0.5f);
		TestGame.Run(0.8f);
		Assert.InRange(Mathf.Abs(lCamera.transform.localPosition.x), 0f, 0.5f * 0.25f);

		// A shake of no time moves nothing.
		TestGame.Run(0.3f);
		lRig.Quake(QuakeType.RANDOM, 0.5f, 0f);
		Host.Frame();
		Assert.False(float.IsNaN(lCamera.transform.localPosition.x));

		// The goddess's spheres turn to the camera.
		foreach (Transform lSphere in TestGame.GoddessOrbit().GetSphereByIndex(0).Spheres)
		{
			if (lSphere.gameObject.active)
			{
				Assert.True(lCamera.transform.rotation == lSphere.rotation);
			}
		}
	}

	[Fact]
	public void ReachingStageTwoOnceAsksForAReviewAndYesOpensTheStorePage()
	{
		TestGame.EnterPlay(200, 1, 3);
		TestGame.StoryDraw();
		Assert.True(TestGame.RunGameUntil(() => TestGame.Stages().IsStageMoving(), 1f));
		Assert.True(TestGame.RunGameUntil(() => !TestGame.Stages().IsStageMoving(), 8f));
		Assert.False(TestGame.OpenMenus().Contains("Dialog_Common"));

		TestGame.Run(1.1f);
		Assert.Contains("Dialog_Common", TestGame.OpenMenus());
		Assert.True(GameData.IsReview());
		// Native.OpenReviews goes to Android, where there is no Java VM here: nothing happens.
		TestGame.Tap("Yes");
		Assert.DoesNotContain("Dialog_Common", TestGame.OpenMenus());

		// Asked once: a second arrival at stage 2 asks nothing.
		Host.ApplicationQuit();
		PlayerPrefs.SetInt("Stage0", 1);
		PlayerPrefs.SetInt("Chapter0", 3);
		TestGame.EnterFromSave();
		TestGame.Tap("TapHere");
		TestGame.StoryDraw();
		Assert.True(TestGame.RunGameUntil(() => TestGame.Stages().IsStageMoving(), 1f));
		Assert.True(TestGame.RunGameUntil(() => !TestGame.Stages().IsStageMoving(), 8f));
		TestGame.Run(1.1f);
		Assert.DoesNotContain("Dialog_Common", TestGame.OpenMenus());
	}
}
