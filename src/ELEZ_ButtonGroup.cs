/// <summary>
/// ボタングループ
/// A press on a button below it reaches the menu as OnButtonPressed(this group); GetCaller returns
/// the button that was pressed.
/// </summary>
public class ELEZ_ButtonGroup : ELEZ_ButtonAction
{
	/// <summary>最後に押されたボタン</summary>
	private ELEZ_ButtonAction mCaller = null;

	public ELEZ_ButtonAction GetCaller()
	{
		return mCaller;
	}

	internal override void Press( ELEZ_ButtonAction iCaller )
	{
		mCaller = iCaller;
		base.Press( iCaller );
	}
}
