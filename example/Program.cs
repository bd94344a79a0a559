using System;
using System.Collections.Generic;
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
			if (!UIButton.Tap(lName))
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
	/// A couple of seconds, then on until the scene change (if any) ends.
	/// </summary>
	private static void Run()
	{
		Host.Seconds(2f);
		for (int i = 0; i < 60 * 60 && SceneManager.IsChangeScene(); i++)
		{
			Host.Frame();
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
