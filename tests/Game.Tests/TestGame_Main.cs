using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The host's part in the main scene: enter it from the title, touch the table, and deliver the
/// triggers a falling coin would cause (there is no physics).
/// </summary>
public static partial class TestGame
{
	/// <summary>Screen y (pixels from the bottom) of a touch inside the coin drop area.</summary>
	public const float DROP_Y = 480f;

	/// <summary>
	/// A first start: no save, Button_Chapter1, on until the main scene and Menu_Main are up (the
	/// tutorial begins).
	/// </summary>
	public static void EnterMain()
	{
		Boot();
		Tap("Button_Chapter1");
		RunUntilMain();
	}

	/// <summary>
	/// A start from a save made after the tutorial (the game's own save keys), at the given coins
	/// and chapter, with no daily bonus pending, to which aKeys (if given) adds its own keys; on
	/// until the main scene and Menu_Main are up.
	/// The tap-here effect is still shown (coins can not be dropped yet): see EnterPlay.
	/// </summary>
	public static void EnterMainSaved(int aCoins = 200, int aStage = 1, int aChapter = 1, Action aKeys = null)
	{
		Host.Reset();
		PlayerPrefs.DeleteAll();
		SaveAfterTutorial(aCoins, aStage, aChapter);
		if (aKeys != null)
		{
			aKeys();
		}
		EnterFromSave();
	}

	/// <summary>
	/// A restart that keeps the save, Button_Chapter1, on until the main scene and Menu_Main are up.
	/// </summary>
	public static void EnterFromSave()
	{
		Restart();
		Tap("Button_Chapter1");
		RunUntilMain();
	}

	/// <summary>
	/// EnterMainSaved, then the tap on the tap-here effect that lets coins drop.
	/// </summary>
	public static void EnterPlay(int aCoins = 200, int aStage = 1, int aChapter = 1)
	{
		EnterMainSaved(aCoins, aStage, aChapter);
		Tap("TapHere");
	}

	/// <summary>
	/// Writes the keys GameData.Load reads for a player past the tutorial (call before Restart).
	/// </summary>
	public static void SaveAfterTutorial(int aCoins, int aStage, int aChapter)
	{
		PlayerPrefs.SetInt("IsSaved", 1);
		PlayerPrefs.SetInt("Tutorial", 1);
		PlayerPrefs.SetInt("Gold_Count", aCoins);
		PlayerPrefs.SetString("Gold_LastDate", DateTime.Now.ToString());
		PlayerPrefs.SetInt("Stage0", aStage);
		PlayerPrefs.SetInt("Chapter0", aChapter);
		PlayerPrefs.SetInt("DB_Count", 0);
	}

	/// <summary>
	/// Runs until the scene change ends in the main scene with Menu_Main booted, then one more
	/// second for its bring-in.
	/// </summary>
	public static void RunUntilMain()
	{
		RunUntilSceneChanged();
		Assert.Equal(Game.Scene.MAIN, SceneManager.GetCurrentScene());
		Menu_Main lMenu = MainMenu();
		Assert.NotNull(lMenu);
		Assert.True(lMenu.IsBoot(), "Menu_Main is not booted");
		Run(1f);
	}

	public static Menu_Main MainMenu()
	{
		return Menu<Menu_Main>("Menu_Main");
	}

	/// <summary>
	/// Runs frames paced by the wall clock for aSeconds of real time: for the game's timers that
	/// read DateTime.Now (coin heal, combo window, button bar auto-hide).
	/// </summary>
	public static void RunRealSeconds(float aSeconds)
	{
		Stopwatch lWatch = Stopwatch.StartNew();
		while (lWatch.Elapsed.TotalSeconds < aSeconds)
		{
			Host.Frame();
			Thread.Sleep(10);
		}
		Host.Frame();
	}

	/// <summary>
	/// Runs frames (paced by the wall clock as RunRealSeconds) until aCondition holds; false when
	/// aMaxSeconds of real time passed first.
	/// </summary>
	public static bool RunUntil(Func<bool> aCondition, float aMaxSeconds)
	{
		Stopwatch lWatch = Stopwatch.StartNew();
		while (!aCondition())
		{
			if (lWatch.Elapsed.TotalSeconds > aMaxSeconds)
			{
				return false;
			}
			Host.Frame();
			Thread.Sleep(5);
		}
		return true;
	}

	/// <summary>
	/// A finger put down and lifted at (aX, aY) screen pixels, one frame each.
	/// </summary>
	public static void Touch(float aX, float aY)
	{
		Host.SetMouse(true, aX, aY);
		Host.Frame();
		Host.SetMouse(false, aX, aY);
		Host.Frame();
	}

	/// <summary>
	/// A touch in the coin drop area at screen x aX (pixels).
	/// </summary>
	public static void DropCoinAt(float aX)
	{
		Touch(aX, DROP_Y);
	}

	//---- scene objects

	public static StagesManager Stages()
	{
		return GameObject.FindWithTag("StageManager").GetComponent<StagesManager>();
	}

	public static GetAreaController GetArea()
	{
		return Stages().GetComponentInChildren<GetAreaController>();
	}

	public static ReuseObjectPool Pool(int aPoolIndex)
	{
		return GameObject.FindWithTag("CoinPoolManager").GetComponent<CoinPoolManager>().GetObjectPool(aPoolIndex);
	}

	/// <summary>
	/// The coins of a pool that are on the table (active), in the order they were taken.
	/// </summary>
	public static List<Transform> ActiveCoins(int aPoolIndex)
	{
		ReuseObjectPool lPool = Pool(aPoolIndex);
		Transform lRoot = lPool.transform.FindChild(lPool.ReuseObjectResource.name + "_Root_Active");
		List<Transform> lCoins = new List<Transform>();
		foreach (Transform lCoin in lRoot)
		{
			lCoins.Add(lCoin);
		}
		return lCoins;
	}

	/// <summary>
	/// The coin taken last from the pool (the newest one on the table).
	/// </summary>
	public static Transform LastCoin(int aPoolIndex)
	{
		List<Transform> lCoins = ActiveCoins(aPoolIndex);
		return lCoins.Count == 0 ? null : lCoins[lCoins.Count - 1];
	}

	/// <summary>
	/// A coin of the pool put on the table, as the generator and the gimmicks take them.
	/// </summary>
	public static Transform TakeCoin(int aPoolIndex)
	{
		Transform lCoin = Pool(aPoolIndex).GetReuseObject();
		Assert.NotNull(lCoin);
		return lCoin;
	}

	/// <summary>
	/// The coin falls into the get area (the trigger the physics would report).
	/// </summary>
	public static void Arrive(Transform aCoin)
	{
		GetArea().gameObject.SendMessage("OnTriggerEnter", aCoin.GetComponent<Collider>());
	}

	/// <summary>
	/// The coin falls off the table's edge into the remover.
	/// </summary>
	public static void Fall(Transform aCoin)
	{
		Stages().GetComponentInChildren<RemoverController>().gameObject.SendMessage("OnTriggerEnter", aCoin.GetComponent<Collider>());
	}

	/// <summary>
	/// The sounds playing under SoundManager's "BGM" or "SE" holder whose name starts with aName
	/// (e.g. "SE_001").
	/// </summary>
	public static int Playing(string aHolder, string aName)
	{
		int lCount = 0;
		foreach (Transform lSound in SoundManager.GetInstance().transform.FindChild(aHolder))
		{
			if (lSound.name.StartsWith(aName))
			{
				lCount++;
			}
		}
		return lCount;
	}
}
