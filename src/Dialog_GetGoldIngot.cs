/*
 * Shows a confirmation message from the string table when booted; any button resumes the game and
 * closes the dialog.
 */
using UnityEngine;

public class Dialog_GetGoldIngot : ELEZ_Menu
{
    public SpriteText Message = null;

    public override void OnButtonPressed(ELEZ_ButtonAction iButton)
    {
        StagesManager.SetGameActive(true);
        Terminate();
    }

    public override void Boot(GameObject iResumeObject)
    {
        base.Boot(iResumeObject);
        Message.Text = GameStrings.GetString("ChangeGoldIngotConfirm");
    }
}
