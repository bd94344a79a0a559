using UnityEngine;

/// <summary>
/// ボタン
/// Hears the UIButton on the same object (Setup, also run in Awake, makes the UIButton call it). A
/// press goes through the nearest ELEZ_ButtonGroup above the object (the object itself included)
/// when there is one, else straight to the menu.
/// </summary>
public class ELEZ_Button : ELEZ_ButtonAction
{
	/// <summary>UIButton に呼ばせるメソッド名</summary>
	private const string PRESSED_METHOD_NAME = "OnUIButtonPressed";

	public override void Setup()
	{
		UIButton aButton = GetComponent<UIButton>();
		aButton.scriptWithMethodToInvoke = this;
		aButton.methodToInvoke = PRESSED_METHOD_NAME;
	}

	private void OnUIButtonPressed()
	{
		for( Transform aTransform = transform; aTransform != null; aTransform = aTransform.parent )
		{
			ELEZ_ButtonGroup aGroup = aTransform.GetComponent<ELEZ_ButtonGroup>();
			if( aGroup != null )
			{
				aGroup.Press( this );
				return;
			}
		}

		Press( this );
	}
}
