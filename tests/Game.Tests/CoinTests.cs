using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>
/// Coins in the main scene: the wallet and its healing, dropping, the pools and the remover, the
/// pusher, the get area's pay-out and the combo bonus.
/// </summary>
public class CoinTests : GameTest
{
	//---- wallet and healing

	[Fact]
	public void TimeAwayIsHealedAtStartUpButNeverAbove200()
	{
		Host.Reset();
		PlayerPrefs.DeleteAll();
		TestGame.SaveAfterTutorial(100, 1, 1);
		PlayerPrefs.SetString("Gold_LastDate", DateTime.Now.AddSeconds(-100).ToString());
		TestGame.Restart();
		Assert.Equal(105, PlayCoin.Get());

		PlayerPrefs.SetInt("Gold_Count", 195);
		PlayerPrefs.SetString("Gold_LastDate", DateTime.Now.AddHours(-1).ToString());
		TestGame.Restart();
		Assert.Equal(200, PlayCoin.Get());
	}

	[Fact]
	public void ARestartSecondsAfterQuittingHealsNothing()
	{
		// Quit with the HEAL power-up on (a 5 s heal interval), start again 10 s later.
		TestGame.EnterPlay(100);
		Items.UseItem("item_heal");
		Host.ApplicationQuit();
		Assert.Equal(100, PlayerPrefs.GetInt("Gold_Count", 0));
		PlayerPrefs.SetString("Gold_LastDate", DateTime.Now.AddSeconds(-10).ToString());

		TestGame.Restart();

		Assert.Equal(100, PlayCoin.Get());
	}

	[Fact]
	public void BelowTwoHundredACoinHealsEvery20SecondsOr5WithTheHealPowerUp()
	{
		TestGame.EnterPlay(150);

		// The last heal 19.2 s ago.
		PlayCoin.Initialize(DateTime.Now.AddSeconds(-19.2));
		Host.Frame();
		Assert.Equal(150, PlayCoin.Get());
		TestGame.RunRealSeconds(1f);
		Assert.Equal(151, PlayCoin.Get());

		// The last heal 4.2 s ago, with the HEAL power-up.
		PlayCoin.Initialize(DateTime.Now.AddSeconds(-4.2));
		Items.UseItem("item_heal");
		Host.Frame();
		Assert.Equal(151, PlayCoin.Get());
		TestGame.RunRealSeconds(1f);
		Assert.Equal(152, PlayCoin.Get());
	}

	//---- dropping

	[Fact]
	public void ATouchReleasedInThePlayAreaDropsOneCoinAtItsX()
	{
		TestGame.EnterPlay(150);
		int lCoins = TestGame.ActiveCoins(CoinPoolManager.NORMAL).Count;
		int lSounds = TestGame.Playing("SE", "SE_001");
		Transform lGenerator = GameObject.FindWithTag("CoinGenerator").transform;

		// Three quarters across the screen: x = -8 * (360 - 240) / 480 = -2.
		TestGame.DropCoinAt(360f);

		Assert.Equal(149, PlayCoin.Get());
		Assert.Equal(lCoins + 1, TestGame.ActiveCoins(CoinPoolManager.NORMAL).Count);
		Vector3 lPosition = TestGame.LastCoin(CoinPoolManager.NORMAL).position;
		Assert.Equal(-2f, lPosition.x, 3);
		Assert.Equal(lGenerator.position.y, lPosition.y, 3);
		Assert.Equal(lGenerator.position.z, lPosition.z, 3);
		Assert.Equal(lSounds + 1, TestGame.Playing("SE", "SE_001"));
	}

	[Fact]
	public void NoCoinDropsWhileGenerationIsOffOutsideTheAreaOrWithNoCoins()
	{
		TestGame.EnterMainSaved(1);
		int lCoins = TestGame.ActiveCoins(CoinPoolManager.NORMAL).Count;

		// The tap-here effect holds generation off until it is tapped.
		TestGame.DropCoinAt(240f);
		Assert.Equal(1, PlayCoin.Get());

		TestGame.Tap("TapHere");
		TestGame.Touch(240f, 100f);
		Assert.Equal(1, PlayCoin.Get());

		TestGame.DropCoinAt(240f);
		TestGame.DropCoinAt(240f);
		Assert.Equal(0, PlayCoin.Get());
		Assert.Equal(lCoins + 1, TestGame.ActiveCoins(CoinPoolManager.NORMAL).Count);
		Assert.NotNull(TestGame.MainMenu().NoCoinEffectLocator.FindChild("UI_NoCoin"));
	}

	[Fact]
	public void SpendingCoinsDoesNotCountAsCoinsGot()
	{
		TestGame.EnterMainSaved(150, aKeys: () => PlayerPrefs.SetInt("Gold_TotalCount", 98));
		TestGame.Tap("TapHere");

		TestGame.DropCoinAt(240f);
		Assert.Equal(98, PlayCoin.GetTotalCoin());

		// One coin got: 99, short of the 100 coins trophy.
		TestGame.Arrive(TestGame.LastCoin(CoinPoolManager.NORMAL));
		Assert.Equal(99, PlayCoin.GetTotalCoin());
		Assert.False(Trophies.GetTrophy(6).IsUnlock());

		Items.UseItem("coin_500");
		Assert.Equal(599, PlayCoin.GetTotalCoin());
	}

	//---- pools and the remover

	[Fact]
	public void CoinsComeFromTheirPoolAndTheRemoverReturnsFallenOnes()
	{
		TestGame.EnterPlay();

		Transform lCoin = TestGame.TakeCoin(CoinPoolManager.LION);
		Assert.Equal("Coin_Lion", lCoin.name);
		Assert.True(lCoin.gameObject.active);
		Assert.Equal("Coin_Lion_Root_Active", lCoin.parent.name);

		TestGame.Fall(lCoin);

		Assert.False(lCoin.gameObject.active);
		Assert.Equal("Coin_Lion_Root_InActive", lCoin.parent.name);
		Assert.Same(TestGame.Pool(CoinPoolManager.LION).transform, lCoin.parent.parent);
	}

	[Fact]
	public void APoolGrowsThreeAtATimeUpToItsLimit()
	{
		TestGame.EnterPlay();
		ReuseObjectPool lPool = TestGame.Pool(CoinPoolManager.TREASURE);
		Transform lInActive = lPool.transform.FindChild("Treasure_Root_InActive");
		while (lInActive.childCount > 0)
		{
			TestGame.TakeCoin(CoinPoolManager.TREASURE);
		}

		TestGame.TakeCoin(CoinPoolManager.TREASURE);
		Assert.Equal(2, lInActive.childCount);

		// The limit is 30 coins.
		while (TestGame.ActiveCoins(CoinPoolManager.TREASURE).Count < 30)
		{
			TestGame.TakeCoin(CoinPoolManager.TREASURE);
		}
		Assert.Null(lPool.GetReuseObject());
	}

	[Fact]
	public void DuringTheTutorialAFallenMaskCoinComesBack()
	{
		TestGame.EnterMain();
		Transform lMask = TestGame.TakeCoin(CoinPoolManager.PHANTOM);

		TestGame.Fall(lMask);

		List<Transform> lMasks = TestGame.ActiveCoins(CoinPoolManager.PHANTOM);
		Assert.Single(lMasks);
		Vector3 lPoint = GameObject.FindWithTag("CoinGenerator").GetComponent<CoinGenerator>().TutorialCoinGeneratePoint;
		Assert.Equal(lPoint, lMasks[0].position);
	}

	//---- pusher

	[Fact]
	public void ThePusherStrokesOverItsRangeAndFartherWithThePushPowerUp()
	{
		TestGame.EnterPlay();
		Transform lPusher = TestGame.Stages().GetComponentInChildren<PusherController>().transform;

		float[] lStroke = Stroke(lPusher, 4f);
		Assert.Equal(-0.5f, lStroke[0], 1);
		Assert.Equal(2f, lStroke[1], 1);

		// Range to 4.5, and the period grows with it to 8 s: half a period (4 s) later the
		// stroke is mirrored, z + z' = -0.5 + 4.5.
		Items.UseItem("powerup_push");
		lStroke = Stroke(lPusher, 8f);
		Assert.Equal(-0.5f, lStroke[0], 1);
		Assert.Equal(4.5f, lStroke[1], 1);
		float lZ = lPusher.position.z;
		Host.Seconds(4f);
		Assert.Equal(4f, lZ + lPusher.position.z, 2);

		// A period left at 0 falls back to 2 s, doubled to 4 s by the power-up: in 2 s the stroke
		// goes from its middle to the front and back (and does not hang the frame).
		lPusher.GetComponent<PusherController>().MoveSeconds = 0f;
		Transform lFallback = (Transform)UnityEngine.Object.Instantiate(lPusher);
		lFallback.GetComponent<PusherController>().SetPowerupState(true);
		Task<float[]> lRun = Task.Run(() => Stroke(lFallback, 2f));
		Assert.True(lRun.Wait(30000), "the pusher hung");
		Assert.Equal(2f, lRun.Result[0], 1);
		Assert.Equal(4.5f, lRun.Result[1], 1);
	}

	/// <summary>The least and the greatest z of the pusher over aSeconds.</summary>
	private static float[] Stroke(Transform aPusher, float aSeconds)
	{
		float[] lStroke = new float[] { float.MaxValue, float.MinValue };
		for (int i = 0; i < aSeconds * 60f; i++)
		{
			Host.Frame();
			lStroke[0] = Mathf.Min(lStroke[0], aPusher.position.z);
			lStroke[1] = Mathf.Max(lStroke[1], aPusher.position.z);
		}
		return lStroke;
	}

	//---- get area

	[Fact]
	public void ACoinArrivingPaysOneCoinAndOneExpAndChecksTheCoinTrophies()
	{
		TestGame.EnterMainSaved(150, aKeys: () => PlayerPrefs.SetInt("Gold_TotalCount", 99));
		TestGame.Tap("TapHere");
		Transform lCoin = TestGame.TakeCoin(CoinPoolManager.NORMAL);
		int lExp = Level.GetExp();
		int lSounds = TestGame.Playing("SE", "SE_004");

		TestGame.Arrive(lCoin);

		Assert.Equal(151, PlayCoin.Get());
		Assert.Equal(lExp + 1, Level.GetExp());
		Assert.Equal(100, PlayCoin.GetTotalCoin());
		Assert.True(Trophies.GetTrophy(6).IsUnlock());
		Assert.False(lCoin.gameObject.active);
		Assert.Equal(lSounds + 1, TestGame.Playing("SE", "SE_004"));
	}

	[Fact]
	public void AGimmickCoinArrivingQueuesItsGimmick()
	{
		TestGame.EnterPlay();
		int[,] lCoinGimmicks = {
			{ CoinPoolManager.GODDESS, Gimmicks.GODDESS },
			{ CoinPoolManager.PHANTOM, Gimmicks.PHANTOM },
			{ CoinPoolManager.BOMB, Gimmicks.CHANDELIER },
			{ CoinPoolManager.LION, Gimmicks.LION },
			{ CoinPoolManager.WALL, Gimmicks.WALL },
		};

		for (int i = 0; i < lCoinGimmicks.GetLength(0); i++)
		{
			int lGimmick = lCoinGimmicks[i, 1];
			int lQueued = Gimmicks.GetGimmickCount(lGimmick);
			TestGame.Arrive(TestGame.TakeCoin(lCoinGimmicks[i, 0]));
			Assert.Equal(lQueued + 1, Gimmicks.GetGimmickCount(lGimmick));
		}
	}

	//---- combo

	[Fact]
	public void ArrivalsInARowCountOnTheHudAndPayTheirBandFiveSecondsAfterTheFirst()
	{
		TestGame.EnterPlay();
		NumberAnimation lCounter = TestGame.MainMenu().ComboCounter;
		Animation lAnimation = lCounter.GetComponent<Animation>();

		for (int i = 0; i < 3; i++)
		{
			TestGame.Arrive(TestGame.TakeCoin(CoinPoolManager.NORMAL));
			Host.Frame();
		}
		Assert.True(lAnimation.IsPlaying("UI_String_Open"));
		Host.Seconds(0.5f);
		Assert.Equal("3", lCounter.GetComponent<SpriteText>().Text);
		int lCoins = TestGame.ActiveCoins(CoinPoolManager.NORMAL).Count;

		// The band of 3 to 9 arrivals drops 3 normal coins.
		TestGame.RunRealSeconds(5f);
		Assert.Equal(lCoins + 3, TestGame.ActiveCoins(CoinPoolManager.NORMAL).Count);

		// The counter closes once, and stays closed.
		Host.Seconds(1f);
		Assert.False(lAnimation.isPlaying);
		Assert.Equal(lCoins + 3, TestGame.ActiveCoins(CoinPoolManager.NORMAL).Count);
	}
}
