using UnityEngine;

/// <summary>
/// Message dialog. Setup gives the message, shown by the SpriteText on the child named "Message",
/// and the buttons to show by UI_Manager.DIALOG_* ID: the children named "Cancel", "OK", "Yes" and
/// "No" (ELEZ_Button with a UIButton); the others are hidden. A press on one of them sets the
/// result to its ID and closes the dialog, and the resume object then gets
/// OnDialogFinish(this dialog).
/// </summary>
public class ELEZ_Dialog : ELEZ_Menu
{
    private const string MESSAGE_NAME = "Message";

    /// <summary>
    /// Button object names, indexed by UI_Manager.DIALOG_CANCEL, DIALOG_OK, DIALOG_YES, DIALOG_NO.
    /// </summary>
    private static readonly string[] BUTTON_NAMES = new string[]{ "Cancel", "OK", "Yes", "No" };

    private string mMessage = string.Empty;
    private int[] mButtons = new int[0];
    private int mResult = UI_Manager.DIALOG_CANCEL;
    private GameObject mResumeObject = null;

    /// <summary>
    /// Returns false while the dialog is shown. The result starts as DIALOG_CANCEL.
    /// </summary>
    public bool Setup(string iMessage, params int[] iButtons)
    {
        if(IsBoot())
        {
            return false;
        }

        mMessage = iMessage;
        mButtons = iButtons;
        mResult = UI_Manager.DIALOG_CANCEL;
        return true;
    }

    public int GetResult()
    {
        return mResult;
    }

    public override void Boot(GameObject iResumeObject)
    {
        if(IsBoot())
        {
            return;
        }

        mResumeObject = iResumeObject;
        base.Boot(iResumeObject);
    }

    public override void OnButtonPressed(ELEZ_ButtonAction iButton)
    {
        int aResult = System.Array.IndexOf(BUTTON_NAMES, iButton.name);
        if(aResult < 0)
        {
            return;
        }

        mResult = aResult;
        Terminate();
    }

    public override void Terminate()
    {
        if(IsBoot() == false)
        {
            return;
        }

        base.Terminate();

        if(mResumeObject != null)
        {
            mResumeObject.SendMessage("OnDialogFinish", this, SendMessageOptions.DontRequireReceiver);
        }
    }

    protected override void BringIn(GameObject iResumeObject)
    {
        base.BringIn(iResumeObject);

        foreach(SpriteText aText in GetComponentsInChildren<SpriteText>())
        {
            if(aText.name == MESSAGE_NAME)
            {
                aText.Text = mMessage;
            }
        }

        foreach(ELEZ_Button aButton in GetComponentsInChildren<ELEZ_Button>())
        {
            int aID = System.Array.IndexOf(BUTTON_NAMES, aButton.name);
            if(aID >= 0)
            {
                aButton.gameObject.SetActiveRecursively(System.Array.IndexOf(mButtons, aID) >= 0);
            }
        }
    }
}
