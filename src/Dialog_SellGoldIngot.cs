/*
 * Confirms trading a gold ingot. Only the button named "Yes" spends one ingot through PlayCoin and
 * Prizes and refreshes the main menu's status if that menu is found. Any button resumes the game
 * and closes the dialog.
 */
using UnityEngine;

public class Dialog_SellGoldIngot : ELEZ_Menu
{
    public SpriteText Message;

    public override void OnButtonPressed(ELEZ_ButtonAction iButton)
    {
        string tButtonName = iButton.name;
        if (tButtonName == "Yes")
        {
            PlayCoin.AddGoldIngot(-1);
            Prizes.UseGoldIngot();

            Menu_Main tMain = UI_Manager.GetMenu<Menu_Main>("Menu_Main", false);
            if (tMain != null)
            {
                tMain.UpdateStatus();
            }
        }

        StagesManager.SetGameActive(true);
        Terminate();
    }

    public override void Boot(GameObject iResumeObject)
    {
        base.Boot(iResumeObject);
        Message.Text = GameStrings.GetString("ChangePrizeConfirm");
    }
}
