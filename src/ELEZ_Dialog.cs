using UnityEngine;

/// <summary>
/// ダイアログ
/// Setup gives the message, shown by the SpriteText on the child "Message", and the buttons to
/// show by UI_Manager.DIALOG_* ID: the children "Cancel", "OK", "Yes" and "No"; the others are
/// hidden. A press on one of them sets the result to its ID and closes the dialog, and ReturnResult
/// then sends the resume object OnDialogFinish(this dialog).
/// </summary>
public class ELEZ_Dialog : ELEZ_Menu
{
	/// <summary>メッセージを表示する子の名前</summary>
	private const string MESSAGE_NAME = "Message";
	/// <summary>ボタンの名前（UI_Manager.DIALOG_* の値で引く）</summary>
	private static readonly string[] BUTTON_NAMES = new string[]{ "Cancel", "OK", "Yes", "No" };

	/// <summary>メッセージ</summary>
	private string mMessage = string.Empty;
	/// <summary>表示するボタンのＩＤ</summary>
	private int[] mButtons = null;
	/// <summary>押されたボタンのＩＤ</summary>
	private int mResult = UI_Manager.DIALOG_CANCEL;
	/// <summary>処理再開先</summary>
	private GameObject mResumeObject = null;

	/// <summary>表示中は false</summary>
	public bool Setup( string iMessage, params int[] iButtons )
	{
		if( IsBoot() )
		{
			return false;
		}

		mMessage = iMessage;
		mButtons = iButtons;
		return true;
	}

	public int GetResult()
	{
		return mResult;
	}

	public override void Boot( GameObject iResumeObject )
	{
		mResumeObject = iResumeObject;
		base.Boot( iResumeObject );
	}

	public override void OnButtonPressed( ELEZ_ButtonAction iButton )
	{
		mResult = System.Array.IndexOf( BUTTON_NAMES, iButton.name );
		Terminate();
	}

	public override void Terminate()
	{
		base.Terminate();
		ReturnResult();
	}

	/// <summary>結果を再開先に返す</summary>
	protected virtual void ReturnResult()
	{
		// 再開先に受け手が無いこともある（Products）
		mResumeObject.SendMessage( "OnDialogFinish", this, SendMessageOptions.DontRequireReceiver );
	}

	protected override void BringIn( GameObject iResumeObject )
	{
		base.BringIn( iResumeObject );

		transform.FindChild( MESSAGE_NAME ).GetComponent<SpriteText>().Text = mMessage;

		foreach( ELEZ_Button aButton in GetComponentsInChildren<ELEZ_Button>() )
		{
			int aID = System.Array.IndexOf( BUTTON_NAMES, aButton.name );
			aButton.gameObject.SetActiveRecursively( System.Array.IndexOf( mButtons, aID ) >= 0 );
		}
	}
}
