using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: plays the host's part. Boots the game, then taps each button named on the command
/// line, printing the open menus after each step.
/// </summary>
public static class Program
{
	public static void Main(string[] aArgs)
	{
		UnityEngine.Object.Instantiate(Resources.Load("GameInitializer", typeof(GameInitializer)));
		Run();
		PrintMenus("boot");

		foreach (string lName in aArgs)
		{
			if (lName == "touch")
			{
				// A finger on the screen and off again, away from the buttons.
				Host.SetMouse(true, 240f, 100f);
				Host.Frame();
				Host.SetMouse(false, 240f, 100f);
			}
			else if (lName == "arrive")
			{
				Arrive();
			}
			else if (!UIButton.Tap(lName))
			{
				Console.WriteLine("no active button " + lName);
				continue;
			}
			Run();
			PrintMenus(lName);
		}

		// The app ends: the game saves what it saves on quit.
		Host.ApplicationQuit();
	}

	/// <summary>
	/// Six seconds, then on until the scene change (if any) ends, at 60 frames a second of real
	/// time as a player runs them: some of the game's timers read the clock.
	/// </summary>
	private static void Run()
	{
		Stopwatch lWatch = Stopwatch.StartNew();
		for (int i = 0; i < 60 * 6 || (i < 60 * 60 && SceneManager.IsChangeScene()); i++)
		{
			Host.Frame();
			int lAhead = (int)((i + 1) * 1000 / 60 - lWatch.ElapsedMilliseconds);
			if (lAhead > 0)
			{
				Thread.Sleep(lAhead);
			}
		}
	}

	/// <summary>
	/// The host's physics, which the engine stand-in lacks: every coin on the table falls into the
	/// get area.
	/// </summary>
	private static void Arrive()
	{
		GameObject lStage = GameObject.FindWithTag("StageManager");
		GameObject lPools = GameObject.FindWithTag("CoinPoolManager");
		if (lStage == null || lPools == null)
		{
			Console.WriteLine("no table to arrive at");
			return;
		}
		GameObject lGetArea = lStage.GetComponentInChildren<GetAreaController>().gameObject;
		foreach (ReuseCoinObject lCoin in lPools.GetComponentsInChildren<ReuseCoinObject>())
		{
			if (lCoin.gameObject.active)
			{
				lGetArea.SendMessage("OnTriggerEnter", lCoin.GetComponent<Collider>());
			}
		}
	}

	private static void PrintMenus(string aStep)
	{
		List<string> lNames = new List<string>();
		foreach (ELEZ_Menu lMenu in UI_Manager.GetInstance().GetComponentsInChildren<ELEZ_Menu>())
		{
			if (lMenu.IsBoot())
			{
				lNames.Add(lMenu.name);
			}
		}
		Console.WriteLine(string.Format("[{0}] scene {1}, open menus: {2}", aStep, SceneManager.GetCurrentScene(), string.Join(", ", lNames)));
	}
}
