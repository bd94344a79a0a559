using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: plays the host's part. Boots the game, then taps each button named on the command
/// line, printing the open menus (and in the main scene what the HUD shows) after each step.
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
			else if (lName == "drop")
			{
				// A finger held on the middle of the table's touch area for four seconds, then lifted.
				Host.SetMouse(true, 240f, 488f);
				Run(4);
				Host.SetMouse(false, 240f, 488f);
			}
			else if (lName == "back")
			{
				// The phone's back key, down for one frame.
				Host.PressKey(KeyCode.Escape);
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
			if (Host.QuitCalled)
			{
				break;
			}
		}

		// The app ends (as it does once the game quits): the game saves what it saves on quit.
		Host.ApplicationQuit();
	}

	/// <summary>
	/// aSeconds (six by default), then on until the scene change (if any) ends, at 60 frames a
	/// second of real time as a player runs them: some of the game's timers read the clock. A quit
	/// ends it.
	/// </summary>
	private static void Run(int aSeconds = 6)
	{
		Stopwatch lWatch = Stopwatch.StartNew();
		for (int i = 0; !Host.QuitCalled && (i < 60 * aSeconds || (i < 60 * 60 && SceneManager.IsChangeScene())); i++)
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
	/// The host's physics, which the engine stand-in lacks: a falling chandelier lands on the coins,
	/// each coin shot at the dragon hits it, every other coin on the table falls into the get area,
	/// and what is left of them falls on into the remover.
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
		GameObject lRemover = lStage.GetComponentInChildren<RemoverController>().gameObject;
		// The dragon is up only in its battle, where a shot coin starts at the generator's shoot point.
		DragonController lDragon = lStage.GetComponentInChildren<DragonController>();
		GameObject lDragonHitArea = lDragon != null ? lDragon.GetComponentInChildren<CollisionEventSender>().gameObject : null;
		CoinGenerator lGenerator = GameObject.FindWithTag("CoinGenerator").GetComponent<CoinGenerator>();
		Vector3 lShootPoint = lGenerator.transform.position + lGenerator.ShootCoinGeneratePoint;
		Gimmick_Chandelier[] lChandeliers = lPools.transform.parent.GetComponentsInChildren<Gimmick_Chandelier>();
		foreach (ReuseCoinObject lCoin in lPools.GetComponentsInChildren<ReuseCoinObject>())
		{
			if (lCoin.gameObject.active)
			{
				Collider lCollider = lCoin.GetComponent<Collider>();
				foreach (Gimmick_Chandelier lChandelier in lChandeliers)
				{
					if (lChandelier.gameObject.active)
					{
						lChandelier.gameObject.SendMessage("OnTriggerEnter", lCollider);
					}
				}
				Vector3 lFromShootPoint = lCoin.transform.position - lShootPoint;
				if (lDragonHitArea != null && Mathf.Abs(lFromShootPoint.y) + Mathf.Abs(lFromShootPoint.z) < 0.01f)
				{
					lDragonHitArea.SendMessage("OnCollisionEnter", new Collision(lCollider));
				}
				else
				{
					lGetArea.SendMessage("OnTriggerEnter", lCollider);
				}
				// What is left (a coin off the dragon, a treasure through the get area) falls into the remover.
				if (lCoin.gameObject.active)
				{
					lRemover.SendMessage("OnTriggerEnter", lCollider);
				}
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
		if (SceneManager.GetCurrentScene() == Game.Scene.MAIN)
		{
			// What the main scene shows a player: the HUD's texts, and the chapter being played.
			Menu_Main lMain = UI_Manager.GetMenu<Menu_Main>("Menu_Main", false);
			Console.WriteLine(string.Format("[{0}] coins {1}, level {2}, chapter {3}-{4}", aStep, lMain.CoinCount.GetComponent<SpriteText>().Text, lMain.LevelText.Text, StagesManager.GetStageID(), StagesManager.GetChapterID()));
		}
	}
}
