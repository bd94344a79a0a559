using UnityEngine;
using Xunit;

/// <summary>
/// The game's own framework classes as the tables, scenes and views use them.
/// </summary>
public class FrameworkTests : GameTest
{
	[Fact]
	public void SingletonKeepsTheLiveInstanceAndANewBootRegistersAgain()
	{
		Host.Reset();
		Level lFirst = new GameObject("Level").AddComponent<Level>();
		Level lSecond = new GameObject("Level2").AddComponent<Level>();
		Host.Frame();

		Assert.Same(lFirst, Level.GetInstance());
		Assert.True(lSecond == null);

		Host.Reset();
		Level lThird = new GameObject("Level").AddComponent<Level>();
		Assert.Same(lThird, Level.GetInstance());
	}

	[Fact]
	public void IDMapSkipsRowsWithTheEmptyID()
	{
		// Prizes passes no empty ID (0 for an int key); Items passes string.Empty.
		Prize lPrize = new Prize { ID = 3 };
		EL_IDMap<int, Prize> lPrizes = new EL_IDMap<int, Prize>(new Prize[] { new Prize(), lPrize });
		Assert.False(lPrizes.ContainsKey(0));
		Assert.Same(lPrize, lPrizes[3]);

		Item lItem = new Item { ID = "coin_500" };
		EL_IDMap<string, Item> lItems = new EL_IDMap<string, Item>(new Item[] { new Item { ID = "" }, new Item(), lItem }, string.Empty);
		Assert.False(lItems.ContainsKey(""));
		Assert.Same(lItem, lItems["coin_500"]);
	}

	/// <summary>Reads the touch in its Update, as the game's callers do.</summary>
	private class TouchProbe : MonoBehaviour
	{
		public bool mIsTouch;
		public EL_InputManager.Touch mTouch;

		private void Update()
		{
			mIsTouch = EL_InputManager.GetTouch(out mTouch);
		}
	}

	private static TouchPhase? FrameWithMouse(TouchProbe aProbe, bool aHeld, float aX)
	{
		Host.SetMouse(aHeld, aX, 200f);
		Host.Frame();
		return aProbe.mIsTouch ? aProbe.mTouch.phase : (TouchPhase?)null;
	}

	[Fact]
	public void TouchFollowsTheMouseFrameByFrame()
	{
		Host.Reset();
		TouchProbe lProbe = new GameObject("Probe").AddComponent<TouchProbe>();

		Assert.Null(FrameWithMouse(lProbe, false, 100f));
		Assert.Equal(TouchPhase.Began, FrameWithMouse(lProbe, true, 100f));
		Assert.Equal(new Vector2(100f, 200f), lProbe.mTouch.position);
		Assert.Equal(TouchPhase.Stationary, FrameWithMouse(lProbe, true, 100f));
		Assert.Equal(TouchPhase.Moved, FrameWithMouse(lProbe, true, 120f));
		Assert.Equal(TouchPhase.Ended, FrameWithMouse(lProbe, false, 120f));
		// No touch: false, and the touch is the default one.
		Assert.Null(FrameWithMouse(lProbe, false, 120f));
		Assert.Equal(Vector2.zero, lProbe.mTouch.position);
	}

	[Fact]
	public void SpriteBuildsItsQuadWhenAwake()
	{
		Host.Reset();
		ELUI_Sprite lTemplate = new GameObject("Sprite").AddComponent<ELUI_Sprite>();
		lTemplate.Size = new Vector2(100f, 40f);

		// The copy wakes with Size (100, 40) already set, as a sprite in a prefab does.
		ELUI_Sprite lSprite = (ELUI_Sprite)Object.Instantiate(lTemplate);

		Assert.Equal(new Vector3(-50f, 20f, 0f), lSprite.GetPosition(0));
		Assert.Equal(new Vector3(-50f, -20f, 0f), lSprite.GetPosition(1));
		Assert.Equal(new Vector3(50f, 20f, 0f), lSprite.GetPosition(2));
		Assert.Equal(new Vector3(50f, -20f, 0f), lSprite.GetPosition(3));
	}
}
