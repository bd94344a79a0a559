using UnityEngine;
using Xunit;

/// <summary>
/// The main scene's gimmicks, effects and story: where their objects are, and the steps the tests
/// take with them.
/// </summary>
public static partial class TestGame
{
	/// <summary>
	/// The effect of that name under the UI root (UI_Manager.CreateUI names it after its prefab),
	/// or null.
	/// </summary>
	public static Transform EffectUI(string aName)
	{
		foreach (Transform lUI in UI_Manager.GetInstance().transform)
		{
			if (lUI.name == aName)
			{
				return lUI;
			}
		}
		return null;
	}

	/// <summary>
	/// The gimmick spawned under the Gimmicks root whose name starts with aName, or null.
	/// </summary>
	public static Transform Gimmick(string aName)
	{
		// The Gimmicks root, beside the stage under the main scene's root.
		Transform lRoot = Stages().transform.parent.GetComponentInChildren<Gimmicks>().transform;
		foreach (Transform lGimmick in lRoot)
		{
			if (lGimmick.name.StartsWith(aName))
			{
				return lGimmick;
			}
		}
		return null;
	}

	/// <summary>
	/// Fills the chapter's goddess lottery row (as read from the table) with only the given draws.
	/// </summary>
	public static void SetLottery(string aChapter, int aStory, int aTreasure, int aCoin, int aSpecialCoin)
	{
		GoddessLottery lRow = GoddessLotteries.GetLottery(aChapter);
		lRow.Story = aStory;
		lRow.Treasure = aTreasure;
		lRow.Coin = aCoin;
		lRow.SpecialCoin = aSpecialCoin;
	}

	/// <summary>
	/// Runs (wall paced: the lottery's spheres time themselves on the wall clock) until a goddess
	/// lottery has started and ended.
	/// </summary>
	public static void RunLottery()
	{
		Assert.True(RunUntil(() => Gimmick_GoddessTrigger.IsTrigger(), 10f), "no goddess lottery started");
		Assert.True(RunUntil(() => !Gimmick_GoddessTrigger.IsTrigger(), 25f), "the goddess lottery did not end");
	}

	public static Gimmick_Goddess GoddessOrbit()
	{
		return GameObject.FindWithTag("GoddessSphere").GetComponent<Gimmick_Goddess>();
	}

	/// <summary>
	/// What a story draw does to the stage (Gimmick_GoddessTrigger): the next chapter, then its
	/// scene.
	/// </summary>
	public static void StoryDraw()
	{
		StagesManager.UpdateStageState();
		Stages().StartNextScene();
	}

	/// <summary>
	/// Runs frames (not paced: for what the game times itself) until aCondition holds; false when
	/// aMaxSeconds of game time passed first.
	/// </summary>
	public static bool RunGameUntil(System.Func<bool> aCondition, float aMaxSeconds)
	{
		for (int i = 0; i < aMaxSeconds * 60f; i++)
		{
			if (aCondition())
			{
				return true;
			}
			Host.Frame();
		}
		return aCondition();
	}

	/// <summary>
	/// The number of progress lamps lit (locators holding a lamp).
	/// </summary>
	public static int LitLamps()
	{
		int lCount = 0;
		foreach (Transform lLocator in Stages().transform.FindChild("ProgressLights"))
		{
			lCount += lLocator.childCount;
		}
		return lCount;
	}
}
