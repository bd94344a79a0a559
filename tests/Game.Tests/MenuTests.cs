using UnityEngine;
using Xunit;

/// <summary>
/// The menu framework as UI_Manager and the game drive it: menus cached under the UI root, taps
/// by name, dialog answers, a covering child, the back key under a purchase dialog.
/// </summary>
public class MenuTests : GameTest
{
	/// <summary>
	/// Stands where a game object waits for a dialog: keeps what OnDialogFinish brought.
	/// </summary>
	private class DialogWaiter : MonoBehaviour
	{
		public ELEZ_Dialog mDialog;
		public int mResult = -1;

		private void OnDialogFinish(ELEZ_Dialog aDialog)
		{
			mDialog = aDialog;
			mResult = aDialog.GetResult();
		}
	}

	/// <summary>
	/// A copy of the menu prefab UIs/aName placed under aRoot under that name.
	/// </summary>
	private static T Place<T>(GameObject aRoot, string aName) where T : ELEZ_Menu
	{
		T lMenu = (T)Object.Instantiate(Resources.Load("UIs/" + aName, typeof(T)));
		lMenu.name = aName;
		lMenu.transform.parent = aRoot.transform;
		return lMenu;
	}

	[Fact]
	public void PlacedMenusAreFoundByName_BootedByName_TappedByName_AndADialogAnswersItsResumeObject()
	{
		Host.Reset();
		new GameObject("GameStrings").AddComponent<GameStrings>();
		GameObject lRoot = new GameObject("UI_Manager");
		Camera lCamera = new GameObject("UICamera").AddComponent<Camera>();
		lRoot.AddComponent<UIManager>().uiCameras = new EZCameraSettings[] { new EZCameraSettings { camera = lCamera } };
		Menu_Help lHelp = Place<Menu_Help>(lRoot, "Menu_Help");
		ELEZ_Dialog lDialog = Place<ELEZ_Dialog>(lRoot, "Dialog_Common");
		lRoot.AddComponent<UI_Manager>();
		Host.Frame();

		// Cached by name when UI_Manager started, and hidden until booted.
		Assert.Same(lHelp, UI_Manager.GetMenu<Menu_Help>("Menu_Help", false));
		Assert.False(UIButton.Tap("Button_Back"));

		Assert.True(UI_Manager.BootMenu(null, "Menu_Help"));
		Assert.False(UI_Manager.BootMenu(null, "Menu_Help"));
		Host.Frame();

		// A dialog booted for the menu covers it until it is answered.
		DialogWaiter lWaiter = lHelp.gameObject.AddComponent<DialogWaiter>();
		Assert.True(UI_Manager.BootCommonDialogYesNo(lHelp.gameObject, "Sure?"));
		Assert.False(UI_Manager.BootCommonDialogOK(lHelp.gameObject, "Again?"));
		Host.Frame();
		Assert.Equal("Sure?", TestGame.DialogMessage("Dialog_Common"));
		Assert.False(UIButton.Tap("OK"));
		Assert.False(lHelp.IsEnable());
		TestGame.Tap("Button_Back");
		Assert.True(lHelp.IsBoot());

		TestGame.Tap("No");
		Assert.Same(lDialog, lWaiter.mDialog);
		Assert.Equal(UI_Manager.DIALOG_NO, lWaiter.mResult);
		Assert.False(lDialog.IsBoot());
		Assert.True(lHelp.IsEnable());

		TestGame.Tap("Button_Back");
		Assert.False(lHelp.IsBoot());
	}

	[Fact]
	public void BackKeyWaitsWhileAPurchaseIsShown()
	{
		TestGame.EnterMainSaved();
		EL_PurchaseManager.ReportSucceeded("coin_500");
		Host.Frame();

		Host.PressKey(KeyCode.Escape);
		Host.Frame();

		Assert.Contains("Dialog_Purchase", TestGame.OpenMenus());
		Assert.DoesNotContain("Dialog_Quit", TestGame.OpenMenus());
	}
}
