using UnityEngine;

/// <summary>
/// Groups the buttons below it: a member's press reaches the menu as OnButtonPressed(this group),
/// and GetCaller returns the member that was pressed.
/// </summary>
public class ELEZ_ButtonGroup : ELEZ_ButtonAction
{
    private ELEZ_ButtonAction mCaller = null;

    public ELEZ_ButtonAction GetCaller()
    {
        return mCaller;
    }

    internal override void Press(ELEZ_ButtonAction iCaller)
    {
        mCaller = iCaller;
        base.Press(iCaller);
    }
}
