using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The host's part for the tests: boot the game, run frames, tap buttons, list the open menus.
/// </summary>
public static partial class TestGame
{
	public const string BOOT_PREFAB = "GameInitializer";

	/// <summary>
	/// A fresh start: no save, the title scene up.
	/// </summary>
	public static void Boot()
	{
		Host.Reset();
		PlayerPrefs.DeleteAll();
		Restart();
	}

	/// <summary>
	/// A restart of the app that keeps the save (PlayerPrefs): the title scene up. The run before
	/// must not have thrown (the reset clears Host.Exceptions).
	/// </summary>
	public static void Restart()
	{
		Assert.Empty(Host.Exceptions);
		Host.Reset();
		Object.Instantiate(Resources.Load(BOOT_PREFAB, typeof(GameInitializer)));
		// GameInitializer.Start requests the first scene.
		Host.Frame();
		RunUntilSceneChanged();
		Assert.Equal(Game.Scene.TITLE, SceneManager.GetCurrentScene());
	}

	/// <summary>
	/// Runs frames while a scene change is on (at most aMaxSeconds) and asserts that it ended.
	/// </summary>
	public static void RunUntilSceneChanged(float aMaxSeconds = 30f)
	{
		for (int i = 0; i < aMaxSeconds * 60f && SceneManager.IsChangeScene(); i++)
		{
			Host.Frame();
		}
		Assert.False(SceneManager.IsChangeScene(), "the scene change did not end");
	}

	/// <summary>
	/// Taps the active button of that name and runs a few frames.
	/// </summary>
	public static void Tap(string aName)
	{
		Assert.True(UIButton.Tap(aName), "no active button " + aName);
		Host.Frames(5);
	}

	public static void Run(float aSeconds)
	{
		Host.Seconds(aSeconds);
	}

	/// <summary>
	/// Names of the menus and dialogs open (booted) under the UI root.
	/// </summary>
	public static List<string> OpenMenus()
	{
		List<string> lNames = new List<string>();
		foreach (ELEZ_Menu lMenu in UI_Manager.GetInstance().GetComponentsInChildren<ELEZ_Menu>())
		{
			if (lMenu.IsBoot())
			{
				lNames.Add(lMenu.name);
			}
		}
		return lNames;
	}

	/// <summary>
	/// The menu of that name if UI_Manager has it already (none is created).
	/// </summary>
	public static T Menu<T>(string aName) where T : ELEZ_Menu
	{
		return UI_Manager.GetMenu<T>(aName, false);
	}
}
