/*
 * Drives the title screen, where the chapter buttons start the main scene in the chapter 1 or
 * chapter 2 state. Once the game is cleared, the second chapter button is turned upright. A new
 * marker is also shown until chapter 2 is entered.
 */
using UnityEngine;

public class Menu_Title : ELEZ_Menu {
	public Transform SecondChapterButton;
	public Transform NewLocator;
	public SpriteText CopyRightText;
	public SpriteText AttentionText;
	public bool Chapter2Force = false;

	private bool mCheckIngot;

	public override void Boot(GameObject iResumeObject) {
		CopyRightText.Text = GameStrings.GetString( "Title_Copyrights" );
		AttentionText.Text = GameStrings.GetString( "AttentionGameQuit" );

		base.Boot( iResumeObject );
	}

	protected override void OnBootFinish() {
		base.OnBootFinish();

		// The marker is wanted only after clearing and before the ingot check is recorded.
		mCheckIngot = GameData.IsClear() && !GameData.IsCheckIngot();

		if( GameData.IsClear() ) {
			SecondChapterButton.localRotation = Quaternion.identity;
		}

		if( mCheckIngot ) {
			// At most one marker is created; a later boot finds it already there.
			if( 0 < NewLocator.GetChildCount() ) return;

			Transform New = UI_Manager.CreateUI<Transform>( "UI_New" );
			New.parent = NewLocator;
			New.localPosition = Vector3.zero;
			New.localScale = Vector3.one;
			New.localRotation = Quaternion.identity;
		}
		else {
			if( NewLocator.GetChildCount() == 0 ) return;
			Destroy( NewLocator.GetChild( 0 ).gameObject );
		}
	}

	public override void OnButtonPressed(ELEZ_ButtonAction iButton) {
		if( iButton.name == "Button_Chapter1" ) {
			// With Chapter2Force set, the chapter 1 button starts the main scene in the chapter 2
			// state.
			ActerChanger.SetActorChange( Chapter2Force );
			StagesManager.WriteChapterState( Chapter2Force );

			SceneManager.RequestScene( Game.Scene.MAIN, false );
		}
		else if( iButton.name == "Button_Chapter2" ) {
			// Entering chapter 2 records the check, so the marker is removed on the next boot.
			if( mCheckIngot ) GameData.CheckIngot();

			ActerChanger.SetActorChange( true );
			StagesManager.WriteChapterState( true );
		
			SceneManager.RequestScene( Game.Scene.MAIN, false );
		}
		else if( iButton.name == "Button_Credit") {
			UI_Manager.BootMenu( null, "Menu_Credits" );
			Terminate();
		}
		else {
			// Only buttons not handled above reach the base menu here.
			base.OnButtonPressed(iButton);
		}
	}
}
