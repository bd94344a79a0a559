using UnityEngine;

public class Dialog_Quit : ELEZ_Dialog
{
    /// <summary>
    /// Result 2 quits the application; the dialog still closes normally afterwards.
    /// </summary>
    public override void Terminate()
    {
        if (GetResult() == UI_Manager.DIALOG_YES)
        {
            Application.Quit();
        }

        base.Terminate();
    }

    /// <summary>
    /// The answer is this dialog's own: the menu it was booted over only waits for it to close.
    /// </summary>
    protected override void ReturnResult()
    {
    }
}
