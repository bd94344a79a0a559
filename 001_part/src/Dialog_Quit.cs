using UnityEngine;

public class Dialog_Quit : ELEZ_Dialog
{
    /// <summary>
    /// Result 2 quits the application; the dialog still closes normally afterwards.
    /// </summary>
    public override void Terminate()
    {
        if (GetResult() == 2)
        {
            Application.Quit();
        }

        base.Terminate();
    }
}
