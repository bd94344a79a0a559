using UnityEngine;
using Xunit;

/// <summary>
/// The host's part in the main menu's child menus: presses inside one row or group, drags, dialog
/// texts and saved prizes.
/// </summary>
public static partial class TestGame
{
	/// <summary>
	/// Taps the button at aPath under aRoot (for rows and groups whose buttons share a name), as
	/// the GUI package delivers a tap to it, and runs a few frames.
	/// </summary>
	public static void TapIn(Component aRoot, string aPath)
	{
		Transform lButton = aRoot.transform.Find(aPath);
		Assert.NotNull(lButton);
		UIButton lUIButton = lButton.GetComponent<UIButton>();
		lUIButton.scriptWithMethodToInvoke.gameObject.SendMessage(lUIButton.methodToInvoke);
		Host.Frames(5);
	}

	/// <summary>
	/// A finger put down at (aFromX, aFromY), moved to (aToX, aToY) over 10 frames and lifted; then
	/// 2 seconds for the list to come to rest.
	/// </summary>
	public static void Drag(float aFromX, float aFromY, float aToX, float aToY)
	{
		Host.SetMouse(true, aFromX, aFromY);
		Host.Frame();
		for (int i = 1; i <= 10; i++)
		{
			Host.SetMouse(true, aFromX + (aToX - aFromX) * i / 10f, aFromY + (aToY - aFromY) * i / 10f);
			Host.Frame();
		}
		Host.SetMouse(false, aToX, aToY);
		Host.Seconds(2f);
	}

	/// <summary>
	/// The message of the dialog of that name, which must be open.
	/// </summary>
	public static string DialogMessage(string aDialogName)
	{
		ELEZ_Dialog lDialog = Menu<ELEZ_Dialog>(aDialogName);
		Assert.True(lDialog != null && lDialog.IsBoot(), aDialogName + " is not open");
		foreach (SpriteText lText in lDialog.GetComponentsInChildren<SpriteText>())
		{
			if (lText.name == "Message")
			{
				return lText.Text;
			}
		}
		return null;
	}

	/// <summary>
	/// Writes the keys GameData.Load reads for prize aID (held aCount times, unlocked).
	/// </summary>
	public static void SavePrize(int aID, int aCount, bool aIsNew = false)
	{
		string lPrefix = string.Format("Prize_{0:000}_", aID - 1);
		PlayerPrefs.SetInt(lPrefix + "Unlocked", 1);
		PlayerPrefs.SetInt(lPrefix + "Count", aCount);
		PlayerPrefs.SetInt(lPrefix + "IsNew", aIsNew ? 1 : 0);
	}
}
