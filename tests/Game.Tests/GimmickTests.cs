/*
 * Checks the main scene's gimmicks end to end. A gimmick coin is pulled from its pool with
 * TakeCoin and pushed into the get area with Arrive, which adds one to that gimmick's count in
 * Gimmicks. Time is then advanced with Run, RunRealSeconds or single Host frames, and the test
 * reads the count, the Gimmick_ object, effect UIs, sounds and pool contents. The count holds the
 * gimmicks still waiting: it drops by one as each starts, and a second wall, chandelier or lion
 * waits until the first has gone, so those tests queue two to see the hand-over. Lottery tests
 * fill one row of a chapter's lottery with SetLottery to force one kind of draw.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The gimmicks of the main scene: the queue and each gimmick, the goddess lottery and what it
/// draws, and the prize and trophy effects.
/// </summary>
public class GimmickTests : GameTest
{
	//---- the queue and the gimmicks

	[Fact]
	public void QueuedWallsWaitForTheStoryThenStartOneAtATimeEachFreeingItsSlotAfterItsTime()
	{
		// Play at story 2-1. Starting its scene gives the queue a story act to wait behind.
		TestGame.EnterPlay(200, 2, 1);
		TestGame.Stages().StageTimeTable.StartScene("2-1");
		TestGame.Arrive(TestGame.TakeCoin(CoinPoolManager.WALL));
		TestGame.Arrive(TestGame.TakeCoin(CoinPoolManager.WALL));

		// Nothing starts while the story act plays (3 s).
		TestGame.Run(2.5f);
		// At 2.5 s the act is still playing: both walls are still counted and no bonus effect is
		// up.
		Assert.Equal(2, Gimmicks.GetGimmickCount(Gimmicks.WALL));
		Assert.Null(TestGame.EffectUI("UI_Bonus"));

		// At 3.5 s the act is over. The first wall leaves the queue and shows its bonus effect
		// with sound SE_009.
		TestGame.Run(1f);
		Assert.False(TimeTable.IsScenePlaying());
		Assert.Equal(1, Gimmicks.GetGimmickCount(Gimmicks.WALL));
		Assert.NotNull(TestGame.EffectUI("UI_Bonus"));
		Assert.Equal(1, TestGame.Playing("SE", "SE_009"));

		// The wall comes 2 s later, stands 15 s, and lowers; the second one waits for it.
		TestGame.Run(2f);
		Transform lWall = TestGame.Gimmick("Gimmick_Wall");
		Assert.NotNull(lWall);
		Animation lLight = lWall.GetComponentInChildren<Animation>();
		Assert.True(lLight.IsPlaying("LightAnimation"));
		// Fifteen seconds later the light switches to its lowering clip, and the second wall stays
		// counted while the first still stands.
		TestGame.Run(15f);
		Assert.True(lLight.IsPlaying("LightAnimation_Down"));
		Assert.Equal(1, Gimmicks.GetGimmickCount(Gimmicks.WALL));

		TestGame.Run(1f);
		// This uses == rather than Assert.Null because a destroyed object is still a reference;
		// only the engine's == reports it as null.
		Assert.True(lWall == null);
		// With the first wall gone, the second one starts: the count reaches 0 and a new bonus
		// effect shows.
		Assert.Equal(0, Gimmicks.GetGimmickCount(Gimmicks.WALL));
		Assert.NotNull(TestGame.EffectUI("UI_Bonus"));
	}

	[Fact]
	public void AChandelierWaitsForItsFirstContactThenBlastsAndAddsTenCoinsOnce()
	{
		TestGame.EnterPlay();
		TestGame.Arrive(TestGame.TakeCoin(CoinPoolManager.BOMB));
		TestGame.Arrive(TestGame.TakeCoin(CoinPoolManager.BOMB));
		TestGame.Run(2.5f);
		Transform lChandelier = TestGame.Gimmick("Gimmick_Chandelier");
		Assert.NotNull(lChandelier);

		// Untouched it stays, and the next one waits.
		TestGame.Run(10f);
		// It outlasts 10 s untouched, and while it stands the second chandelier stays counted.
		Assert.True(lChandelier != null);
		Assert.Equal(1, Gimmicks.GetGimmickCount(Gimmicks.CHANDELIER));

		// Counted before the trigger coin is taken, so that coin is the 1 in the sum below.
		int lCoins = TestGame.ActiveCoins(CoinPoolManager.NORMAL).Count;
		Collider lCoin = TestGame.TakeCoin(CoinPoolManager.NORMAL).GetComponent<Collider>();
		// The same coin enters twice. The blast must happen only once, so the sum is 1 + 10 and
		// not 1 + 20.
		lChandelier.gameObject.SendMessage("OnTriggerEnter", lCoin);
		lChandelier.gameObject.SendMessage("OnTriggerEnter", lCoin);
		TestGame.Run(1f);

		Assert.True(lChandelier == null);
		Assert.Equal(lCoins + 1 + 10, TestGame.ActiveCoins(CoinPoolManager.NORMAL).Count);
		Assert.Equal(0, Gimmicks.GetGimmickCount(Gimmicks.CHANDELIER));
	}

	[Fact]
	public void ALionSendsFiveBurstsOfThreeCoinsThenLeavesAndFreesItsSlot()
	{
		TestGame.EnterPlay();
		int lCoins = TestGame.ActiveCoins(CoinPoolManager.NORMAL).Count;
		TestGame.Arrive(TestGame.TakeCoin(CoinPoolManager.LION));
		TestGame.Arrive(TestGame.TakeCoin(CoinPoolManager.LION));
		TestGame.Run(2.5f);
		Transform lLion = TestGame.Gimmick("Gimmick_Lion");
		Assert.NotNull(lLion);
		Assert.True(GimmickAnimation_Lion.sGimmickAnimation.GetComponent<Animation>().IsPlaying("LionAnimation"));
		// Right after the lion appears its clip is playing, and none of its coins has come yet.
		Assert.Equal(lCoins, TestGame.ActiveCoins(CoinPoolManager.NORMAL).Count);

		// The clip (1.25 s), five bursts 15 steps apart, the clip back.
		TestGame.Run(4f);
		Assert.True(lLion == null);
		// Five bursts of three make 15 normal coins.
		Assert.Equal(lCoins + 15, TestGame.ActiveCoins(CoinPoolManager.NORMAL).Count);
		Assert.Equal(0, Gimmicks.GetGimmickCount(Gimmicks.LION));
		// The second lion starts with its own bonus effect.
		Assert.NotNull(TestGame.EffectUI("UI_Bonus"));
	}

	[Fact]
	public void APhantomLeavesTwoTreasuresAfterItsClipAndFreesItsSlot()
	{
		TestGame.EnterPlay();
		TestGame.Arrive(TestGame.TakeCoin(CoinPoolManager.PHANTOM));
		TestGame.Run(2.5f);
		Transform lPhantom = TestGame.Gimmick("Gimmick_Phantom");
		Assert.NotNull(lPhantom);
		// The treasures are placed relative to the phantom's first grandchild, read here before
		// the phantom is destroyed.
		Vector3 lPoint = lPhantom.GetChild(0).GetChild(0).position;

		// Three seconds after the phantom appears nothing has dropped; one second later both
		// treasures have.
		TestGame.Run(3f);
		Assert.Empty(TestGame.ActiveCoins(CoinPoolManager.TREASURE));
		TestGame.Run(1f);

		List<Transform> lTreasures = TestGame.ActiveCoins(CoinPoolManager.TREASURE);
		Assert.Equal(2, lTreasures.Count);
		// The offsets are 3 forward and 0.6 to either side, with the right one first. Vector3 ==
		// tolerates the float rounding of the sums.
		Assert.True(lPoint + new Vector3(0.6f, 0f, 3f) == lTreasures[0].position);
		Assert.True(lPoint + new Vector3(-0.6f, 0f, 3f) == lTreasures[1].position);
		Assert.True(lPhantom == null);
		Assert.Equal(0, Gimmicks.GetGimmickCount(Gimmicks.PHANTOM));

		// With no treasure left in the pool it leaves nothing, and still goes and frees its slot.
		while (TestGame.Pool(CoinPoolManager.TREASURE).GetReuseObject() != null)
		{
		}
		// The loop above drains the treasure pool, since GetReuseObject hands out coins until it
		// gives null.
		TestGame.Arrive(TestGame.TakeCoin(CoinPoolManager.PHANTOM));
		TestGame.Run(2.5f);
		lPhantom = TestGame.Gimmick("Gimmick_Phantom");
		Assert.NotNull(lPhantom);
		TestGame.Run(4f);
		Assert.True(lPhantom == null);
		Assert.Equal(0, Gimmicks.GetGimmickCount(Gimmicks.PHANTOM));
	}

	[Fact]
	public void EachLevelUpShowsItsEffectThenItsGimmickWhichShakesTheCamera()
	{
		TestGame.EnterPlay();
		// Two level-ups (one a call).
		Level.AddExp(20);
		Level.AddExp(22);
		Assert.Equal(3, Level.GetLevel());
		Assert.Equal(2, Gimmicks.GetGimmickCount(Gimmicks.LEVELUP));
		// One frame starts the first level-up, with its effect and sound SE_008, leaving one in
		// the queue.
		Host.Frame();
		Assert.NotNull(TestGame.EffectUI("UI_LevelUp"));
		Assert.Equal(1, TestGame.Playing("SE", "SE_008"));
		Assert.Equal(1, Gimmicks.GetGimmickCount(Gimmicks.LEVELUP));

		// The effect's clip ends (1.5 s): its gimmick comes and the slot is free for the next.
		TestGame.Run(1.6f);
		Assert.NotNull(TestGame.Gimmick("Gimmick_LevelUp"));
		Assert.Equal(0, Gimmicks.GetGimmickCount(Gimmicks.LEVELUP));
		Assert.NotNull(TestGame.EffectUI("UI_LevelUp"));

		// Its CameraQuake shakes the rig's camera after 0.5 s, for 1 s.
		Transform lCamera = CameraController.GetInstance().MainCamera;
		// The 0.6 s run passes the 0.5 s delay, so the shake has moved the camera off its local
		// origin.
		TestGame.Run(0.6f);
		Assert.NotEqual(Vector3.zero, lCamera.localPosition);

		// The first goes when its clip ends (2 s); the second, come after the second effect,
		// goes 1.5 s later.
		Transform lFirst = TestGame.Gimmick("Gimmick_LevelUp");
		// Trace from the first frame: the first effect runs from 0 to 1.5 s and its gimmick from
		// 1.5 s to 3.5 s. The second effect runs from 1.5 s to 3 s and its gimmick from 3 s to 5
		// s. The runs so far total 2.2 s, so after 1.4 s more (3.6 s) the first gimmick is gone
		// and the second is up. By 5.1 s both are gone.
		TestGame.Run(1.4f);
		Assert.True(lFirst == null);
		Assert.NotNull(TestGame.Gimmick("Gimmick_LevelUp"));
		TestGame.Run(1.5f);
		Assert.Null(TestGame.Gimmick("Gimmick_LevelUp"));
	}

	[Fact]
	public void ACoinShowerWithAnEmptyPoolStillEndsAfterItsRounds()
	{
		TestGame.EnterPlay();
		// The normal pool is drained first, so the shower has to end even when it cannot take a
		// single coin.
		while (TestGame.Pool(CoinPoolManager.NORMAL).GetReuseObject() != null)
		{
		}

		// Started directly, not through a coin or the lottery.
		Gimmicks.ActiveGimmick(Gimmicks.LOTTERIED_COIN);
		TestGame.Run(1.6f);
		Assert.NotNull(TestGame.Gimmick("Gimmick_CoinShower"));

		// Six rounds, 11 steps apart.
		TestGame.Run(1.5f);
		// After 3.1 s in all the shower is gone.
		Assert.Null(TestGame.Gimmick("Gimmick_CoinShower"));
	}

	[Fact]
	public void TheTableStartsLaidOutAndAClearedSecondStoryAddsGoddessAndSpecialCoins()
	{
		// A cleared save, the second story at its start (1-0).
		Host.Reset();
		PlayerPrefs.DeleteAll();
		TestGame.SaveAfterTutorial(200, 1, 1);
		PlayerPrefs.SetInt("IsClear", 1);
		PlayerPrefs.SetInt("Stage1", 1);
		PlayerPrefs.SetInt("Chapter1", 0);
		TestGame.Restart();
		TestGame.Tap("Button_Chapter2");
		TestGame.RunUntilMain();

		// 4 rows of 6 normal coins 1.1 apart; the 19th and the 24th are parked below the table.
		List<Transform> lCoins = TestGame.ActiveCoins(CoinPoolManager.NORMAL);
		Assert.Equal(24, lCoins.Count);
		// The layout is checked relative to coin 0, so the test checks only the spacing, not where
		// the table sits.
		Vector3 lOrigin = lCoins[0].position - new Vector3(-2.75f, -7.5f, -0.4f);
		for (int i = 0; i < 24; i++)
		{
			// Column is i % 6 and row is i / 6 (integer division), 1.1 apart. For example, i = 13
			// is column 1, row 2, at (-1.65, -7.5, 1.8) from the origin. Coins i = 18 and 23 sit
			// at (0, -15, 0) instead.
			Vector3 lAt = (i == 18 || i == 23) ? new Vector3(0f, -15f, 0f)
				: new Vector3(-2.75f + 1.1f * (i % 6), -7.5f, -0.4f + 1.1f * (i / 6));
			Assert.True(lOrigin + lAt == lCoins[i].position, "coin " + i);
		}

		// When 1-0 starts after the countdown: 3 goddess and 5 special coins, one each 31 frames.
		TestGame.Tap("TapHere");
		// Waits up to 20 s for the countdown to end and the 1-0 gimmick to appear.
		Assert.True(TestGame.RunGameUntil(() => TestGame.Gimmick("Gimmick_DefaultSpecialCoins") != null, 20f));
		// One more frame gives the first goddess coin and the first special coin.
		Host.Frame();
		Assert.Equal(1, TestGame.ActiveCoins(CoinPoolManager.GODDESS).Count);
		Assert.Equal(1, SpecialCoins());
		TestGame.Run(5f);
		Assert.Equal(3, TestGame.ActiveCoins(CoinPoolManager.GODDESS).Count);
		Assert.Equal(5, SpecialCoins());
		Assert.Null(TestGame.Gimmick("Gimmick_DefaultSpecialCoins"));

		// With fewer special coins than goddess coins, every goddess coin still comes.
		Gimmick_DefaultSpecialCoins lTemplate = (Gimmick_DefaultSpecialCoins)Resources.Load("Gimmicks/Gimmick_DefaultSpecialCoins", typeof(Gimmick_DefaultSpecialCoins));
		// The count is set on the loaded template before copying, so the copy starts with 0. It is
		// set back to 5 at once for later loads.
		lTemplate.SpecialCoinCount = 0;
		Object lOnlyGoddess = Object.Instantiate(lTemplate);
		lTemplate.SpecialCoinCount = 5;
		TestGame.Run(5f);
		// Three more goddess coins come with no special coin, and the copy is destroyed after
		// them.
		Assert.Equal(3 + 3, TestGame.ActiveCoins(CoinPoolManager.GODDESS).Count);
		Assert.True(lOnlyGoddess == null);
	}

	//---- the goddess lottery

	[Fact]
	public void AGoddessCoinRunsTheLotteryAndACoinDrawRainsCoinsFromTheBlueShower()
	{
		TestGame.EnterPlay();
		// Only the third row of the 1-1 lottery has draws, which is the row that gives the coin
		// draw.
		TestGame.SetLottery("1-1", 0, 0, 20, 0);
		int lCoins = TestGame.ActiveCoins(CoinPoolManager.NORMAL).Count;

		TestGame.Arrive(TestGame.TakeCoin(CoinPoolManager.GODDESS));
		// One frame after the goddess coin arrives, the slot effect shows with sound SE_007.
		Host.Frame();
		Assert.NotNull(TestGame.EffectUI("UI_VenusSlotBonus"));
		Assert.Equal(1, TestGame.Playing("SE", "SE_007"));

		// Waits up to 30 s for the lottery to end on the blue bonus.
		Assert.True(TestGame.RunUntil(() => TestGame.EffectUI("UI_Bonus_Blue") != null, 30f), "no blue bonus");
		Assert.Equal(1, TestGame.Playing("SE", "SE_010"));
		// All three orbit spheres stop on the coin code.
		for (int i = 0; i < 3; i++)
		{
			Assert.Equal(Gimmick_Goddess.SPHERE_COIN, TestGame.GoddessOrbit().GetSphereByIndex(i).GetCurrentSpehereCode());
		}
		Assert.Equal(1, StagesManager.GetLotteryCount());

		TestGame.RunLottery();
		TestGame.Run(2f);
		Assert.Null(TestGame.Gimmick("Gimmick_CoinShower"));
		// The shower is six rounds of five coins, which makes 30 normal coins.
		Assert.Equal(lCoins + 6 * 5, TestGame.ActiveCoins(CoinPoolManager.NORMAL).Count);
	}

	[Fact]
	public void ASpecialDrawDropsGoddessAndSpecialCoinsAndATreasureDrawRainsTreasures()
	{
		TestGame.EnterPlay();
		// Only the fourth row is filled, which gives the green special draw. Two goddess coins
		// queue two lotteries.
		TestGame.SetLottery("1-1", 0, 0, 0, 20);
		TestGame.Arrive(TestGame.TakeCoin(CoinPoolManager.GODDESS));
		TestGame.Arrive(TestGame.TakeCoin(CoinPoolManager.GODDESS));
		int lGoddessCoins = TestGame.ActiveCoins(CoinPoolManager.GODDESS).Count;
		int lSpecialCoins = SpecialCoins();

		Assert.True(TestGame.RunUntil(() => TestGame.EffectUI("UI_Bonus_Green") != null, 30f), "no green bonus");
		// The lottery is refilled before the second draw runs, so that draw takes the second row,
		// the red treasure draw.
		TestGame.SetLottery("1-1", 0, 20, 0, 0);
		TestGame.Run(1.6f);
		// The special draw adds 5 goddess coins and 10 special coins.
		Assert.Equal(lGoddessCoins + 5, TestGame.ActiveCoins(CoinPoolManager.GODDESS).Count);
		Assert.Equal(lSpecialCoins + 10, SpecialCoins());

		// The second goddess coin's lottery runs after the first.
		Assert.Equal(1, Gimmicks.GetGimmickCount(Gimmicks.GODDESS));
		TestGame.RunLottery();
		Assert.True(TestGame.RunUntil(() => TestGame.EffectUI("UI_Bonus_Red") != null, 30f), "no red bonus");
		Assert.Equal(2, StagesManager.GetLotteryCount());
		int lTreasures = TestGame.ActiveCoins(CoinPoolManager.TREASURE).Count;
		TestGame.Run(1.6f);
		Assert.NotNull(TestGame.Gimmick("Gimmick_TreasureShower"));
		TestGame.Run(2f);
		// The treasure shower adds 2 × 2 = 4 treasures.
		Assert.Equal(lTreasures + 2 * 2, TestGame.ActiveCoins(CoinPoolManager.TREASURE).Count);
	}

	/// <summary>The coins of the special pools (the generator's special lottery: pools 2 to 6).</summary>
	private static int SpecialCoins()
	{
		int lCount = 0;
		// Runs from BOMB to TREASURE inclusive, so every pool constant between them is counted.
		for (int i = CoinPoolManager.BOMB; i <= CoinPoolManager.TREASURE; i++)
		{
			lCount += TestGame.ActiveCoins(i).Count;
		}
		return lCount;
	}

	[Fact]
	public void AStoryDrawAdvancesTheChapterAndPlaysItsStoryOnceTheOtherGimmicksEnd()
	{
		TestGame.EnterPlay(200, 2, 1);
		TestGame.SetLottery("2-1", 20, 0, 0, 0);
		// The chandelier is queued first, so it stands on the table when the story is drawn.
		TestGame.Arrive(TestGame.TakeCoin(CoinPoolManager.BOMB));
		TestGame.Arrive(TestGame.TakeCoin(CoinPoolManager.GODDESS));

		Assert.True(TestGame.RunUntil(() => Gimmick_GoddessTrigger.IsStoryLotteried(), 30f), "no story draw");
		Assert.Equal(2, StagesManager.GetStageID());
		Assert.Equal(2, StagesManager.GetChapterID());
		// The story draw moves play to stage 2, chapter 2, and resets the lottery count to 0.
		Assert.Equal(0, StagesManager.GetLotteryCount());

		// The chandelier is still up: the story waits.
		TestGame.RunRealSeconds(2f);
		Transform lChandelier = TestGame.Gimmick("Gimmick_Chandelier");
		Assert.NotNull(lChandelier);
		Assert.False(TimeTable.IsScenePlaying());
		Assert.Null(TestGame.EffectUI("UI_PlayingSstory"));

		// A coin touching the chandelier blasts it, and once it is gone the story can start.
		lChandelier.gameObject.SendMessage("OnTriggerEnter", TestGame.TakeCoin(CoinPoolManager.NORMAL).GetComponent<Collider>());
		Assert.True(TestGame.RunUntil(() => TimeTable.IsScenePlaying(), 5f), "the story did not start");
		Assert.False(Gimmick_GoddessTrigger.IsStoryLotteried());
		Assert.Equal("2-1", TestGame.Stages().StageTimeTable.GetCurrentSceneName());
		Transform lBanner = TestGame.EffectUI("UI_PlayingSstory");
		// The banner shows only the child for the scene now being played.
		Assert.True(lBanner.FindChild("Stage2-1").gameObject.active);
		Assert.False(lBanner.FindChild("Stage2-2").gameObject.active);
		TestGame.RunLottery();
	}

	[Fact]
	public void AfterLotteryMaxDrawsInTheChapterTheDrawIsTheStory()
	{
		// The saved count already equals the LotteryMax of 8 that 1-1 has, as checked below.
		TestGame.EnterMainSaved(aKeys: () => PlayerPrefs.SetInt("LotteryCount0", 8));
		TestGame.Tap("TapHere");
		Assert.Equal(8, GoddessLotteries.GetLottery("1-1").LotteryMax);
		// Only the coin row is filled, yet the draw is the story because the maximum has been
		// reached.
		TestGame.SetLottery("1-1", 0, 0, 20, 0);

		TestGame.Arrive(TestGame.TakeCoin(CoinPoolManager.GODDESS));
		Assert.True(TestGame.RunUntil(() => Gimmick_GoddessTrigger.IsStoryLotteried(), 30f), "no story draw");
		Assert.Equal(2, StagesManager.GetChapterID());
		TestGame.RunLottery();
	}

	[Fact]
	public void ARowWithMoreDrawsThanItsSizeCountsAsAMiss()
	{
		TestGame.EnterPlay();
		// The row is given one more draw than its size. The draw misses, yet it still counts as a
		// lottery.
		TestGame.SetLottery("1-1", 0, 0, 0, 21);

		TestGame.Arrive(TestGame.TakeCoin(CoinPoolManager.GODDESS));
		TestGame.RunLottery();

		Assert.Equal(1, StagesManager.GetLotteryCount());
		Assert.Null(TestGame.EffectUI("UI_Bonus_Green"));
	}

	[Fact]
	public void AnOrbitSphereShowsOnlyTheSphereOfItsPatternsCode()
	{
		TestGame.EnterPlay();
		// A sphere set up as the orbit sets up its third one, whose pattern starts with the coin
		// code.
		int[] lPattern = TestGame.GoddessOrbit().GetSphereByIndex(2).SphereCode;
		Assert.Equal(Gimmick_Goddess.SPHERE_COIN, lPattern[0]);
		Transform lNew = (Transform)Object.Instantiate(Resources.Load("Gimmicks/GoddessSphere", typeof(Transform)));
		GimmickParts_GoddessSphere lSphere = lNew.GetComponent<GimmickParts_GoddessSphere>();
		// The new sphere gets the same pattern, so after one frame it shows the pattern's first
		// code.
		lSphere.SetupSphereCodeArray(lPattern);
		Host.Frame();
		Assert.Equal(new[] { "Sphere_Coin" }, ShownSpheres(lSphere));

		// Its cycle (0.4 s) moves on to the story code.
		Assert.True(TestGame.RunUntil(() => !lSphere.Spheres[Gimmick_Goddess.SPHERE_COIN].gameObject.active, 2f));
		Assert.Equal(new[] { "Sphere_Story" }, ShownSpheres(lSphere));

		// A code set and unset again gives way to the cycle's sphere.
		lSphere.SetSphereCode(Gimmick_Goddess.SPHERE_TREASURE);
		// A set code overrides the cycle, and unsetting it hands the display back to the cycle.
		lSphere.UnSetSphereCode();
		Host.Frame();
		Assert.Equal(new[] { "Sphere_Story" }, ShownSpheres(lSphere));
	}

	private static List<string> ShownSpheres(GimmickParts_GoddessSphere aSphere)
	{
		List<string> lShown = new List<string>();
		// Collects the names of the active sphere objects in Spheres order; the caller compares
		// them element by element with the expected array.
		foreach (Transform lCode in aSphere.Spheres)
		{
			if (lCode.gameObject.active)
			{
				lShown.Add(lCode.name);
			}
		}
		return lShown;
	}

	//---- prize and trophy effects

	[Fact]
	public void ATreasureShowsThePrizeBoxThenOpensADrawnPrizeAndASecondOneFollows()
	{
		TestGame.EnterPlay();
		TestGame.Arrive(TestGame.TakeCoin(CoinPoolManager.TREASURE));
		TestGame.Arrive(TestGame.TakeCoin(CoinPoolManager.TREASURE));
		// The prize box effect and sound SE_006 come at once, and no prize is counted while the
		// box shows.
		Assert.NotNull(TestGame.EffectUI("UI_PrizeGet"));
		Assert.Equal(1, TestGame.Playing("SE", "SE_006"));
		Assert.Equal(0, PrizesGot());

		// The box (2 s), then the drawn prize in the opening box (3 s).
		TestGame.Run(2.1f);
		Assert.Equal(1, PrizesGot());
		Transform lOpen = TestGame.EffectUI("UI_PrizeOpen");
		Transform lImage = lOpen.FindChild("PrizeLocator").GetChild(0);
		// The prize ID is the two digits after PrizeImageLarge_, so a name starting
		// PrizeImageLarge_07 gives 7.
		int lID = int.Parse(lImage.name.Substring("PrizeImageLarge_".Length, 2));
		Assert.Equal(1, Prizes.GetPrize(lID).GetCount());
		Assert.True(Prizes.GetPrize(lID).IsUnlock());

		// The second treasure's box follows.
		TestGame.Run(3f);
		Assert.NotNull(TestGame.EffectUI("UI_PrizeGet"));
		// By 10.2 s in all, both boxes (2 s each) and both openings (3 s each) have ended: 2 × 5 =
		// 10 s.
		TestGame.Run(5.1f);
		Assert.Equal(2, PrizesGot());
		Assert.Null(TestGame.EffectUI("UI_PrizeGet"));
		Assert.Null(TestGame.EffectUI("UI_PrizeOpen"));
	}

	[Fact]
	public void ATreasureAfterLeavingMidPrize_StillDrawsItsPrize()
	{
		TestGame.EnterPlay();
		TestGame.Arrive(TestGame.TakeCoin(CoinPoolManager.TREASURE));
		// Leaves for the title while the first treasure's box is up.
		TestGame.Tap("Button_Title");
		TestGame.Tap("Yes");
		TestGame.RunUntilSceneChanged();
		TestGame.Tap("Button_Chapter1");
		TestGame.RunUntilMain();
		TestGame.Tap("TapHere");

		TestGame.Arrive(TestGame.TakeCoin(CoinPoolManager.TREASURE));
		TestGame.Run(2.1f);
		Assert.NotNull(TestGame.EffectUI("UI_PrizeOpen"));
		// The new treasure's box still opens, and one prize is counted in all.
		Assert.Equal(1, PrizesGot());
	}

	private static int PrizesGot()
	{
		int lCount = 0;
		// Sums the counts of prize IDs 1 to 32.
		for (int lID = 1; lID <= 32; lID++)
		{
			lCount += Prizes.GetPrize(lID).GetCount();
		}
		return lCount;
	}

	[Fact]
	public void TrophiesWonTogetherPopUpOneAfterAnother()
	{
		// A save that has the prize-count trophies up to 10 prizes (13, 14: list entries 12, 13).
		TestGame.EnterMainSaved(aKeys: () =>
		{
			PlayerPrefs.SetInt("Trophy_012", 1);
			PlayerPrefs.SetInt("Trophy_013", 1);
		});

		// One of every prize: the nine completion trophies at once.
		Prizes.UseGoldIngot();

		HashSet<string> lShown = new HashSet<string>();
		// Runs 30 × 60 frames, checking before each one that at most one pop-up carries a name.
		for (int i = 0; i < 30 * 60; i++)
		{
			int lUp = 0;
			foreach (Transform lUI in UI_Manager.GetInstance().transform)
			{
				UI_TrophyGetNameSetter lPopUp = lUI.GetComponent<UI_TrophyGetNameSetter>();
				// A pop-up with an empty TrophyName counts as not showing.
				if (lPopUp != null && lPopUp.TrophyName.Text != string.Empty)
				{
					lShown.Add(lPopUp.TrophyName.Text);
					lUp++;
				}
			}
			Assert.True(lUp <= 1, "two trophy pop-ups at once");
			Host.Frame();
		}

		HashSet<string> lWon = new HashSet<string>();
		foreach (Trophy lTrophy in Trophies.GetTrophies())
		{
			if (lTrophy.IsUnlock())
			{
				lWon.Add(lTrophy.Name);
			}
		}
		// The two saved trophies plus the nine completion trophies.
		Assert.Equal(2 + 9, lWon.Count);
		// Those two were got before the gold ingot, so they must not pop up; the shown names are
		// exactly the other nine.
		lWon.Remove(Trophies.GetTrophy(13).Name);
		lWon.Remove(Trophies.GetTrophy(14).Name);
		Assert.Equal(lWon, lShown);
	}
}
