/*
 * Shows a tutorial message that the player closes with a tap. Setup fills in the text only while
 * the dialog is not booted, and Boot and OnBootFinish reset the tap state. Update accepts taps
 * only after booting has finished, the menu is enabled and a short wait has passed.
 */
using UnityEngine;

public class Dialog_Tutorial : ELEZ_Menu
{
    private const float TAP_WAIT_SECONDS = 0.5f;

    public SpriteText Message;

    private bool mIsBootFinish = false;
    private float mSeconds = 0f;
    private bool mIsTouch = false;

    public bool Setup(string iMessage)
    {
        if (IsBoot())
        {
            return false;
        }

        Message.Text = iMessage;
        mIsBootFinish = false;
        mSeconds = 0f;
        mIsTouch = false;
        return true;
    }

    public override void Boot(GameObject iResumeObject)
    {
        base.Boot(iResumeObject);
        mIsBootFinish = false;
        mSeconds = 0f;
        mIsTouch = false;
    }

    protected override void OnBootFinish()
    {
        base.OnBootFinish();
        mIsBootFinish = true;
        mSeconds = 0f;
        mIsTouch = false;
    }

    private void Update()
    {
        if (!IsBoot())
        {
            return;
        }

        if (!IsEnable())
        {
            return;
        }

        if (!mIsBootFinish)
        {
            return;
        }

        EL_InputManager.Touch tTouch = new EL_InputManager.Touch();
        // The wait counts fixed frames, not real time: 0.5 s at Game.SPF per frame is 30 updates.
        if (mSeconds >= TAP_WAIT_SECONDS)
        {
            if (EL_InputManager.GetTouch(out tTouch))
            {
                if (tTouch.phase == TouchPhase.Began)
                {
                    // A tap must both begin and end after the wait; a touch that began earlier
                    // lifts with mIsTouch false and is ignored.
                    mIsTouch = true;
                }
                else if (tTouch.phase == TouchPhase.Ended &&
                         mIsTouch)
                {
                    Terminate();
                }
            }
            else
            {
                mIsTouch = false;
            }
        }
        else
        {
            mSeconds += Game.SPF;
        }
    }
}
