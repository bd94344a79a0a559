/*
 * Removes an effect once its Animation stops playing, optionally first sending a named message to
 * another object after a delay. Update polls the animation each frame. With a callback set, it
 * schedules CallbackSend and disables itself so the callback is scheduled only once. CallbackSend
 * then sends the message and destroys the object.
 */
using UnityEngine;

public class EffectTerminator : MonoBehaviour
{
    private Animation mAnimation = null;
    private float mCallbackWait = 0;
    private GameObject mCallbackObject = null;
    private string mCallbackMethod = string.Empty;

    public void SetDestroyCallback(GameObject iTarget, string iMethodName)
    {
        // A null target is logged and leaves any earlier callback in place; the three-argument
        // form has already stored its wait by this point.
        if (iTarget == null)
        {
            Debug.LogError("EffectTerminator#SetDestroyCallback(iTarget == null)");
            return;
        }

        mCallbackObject = iTarget;
        mCallbackMethod = iMethodName;
    }

    public void SetDestroyCallback(GameObject iTarget, string iMethodName, float iWait)
    {
        mCallbackWait = iWait;
        SetDestroyCallback(iTarget, iMethodName);
    }

    private void Start()
    {
        mAnimation = GetComponent<Animation>();
        // Without an Animation only this component is removed (disabled at once, as Destroy
        // waits for the frame's end); the object stays.
        if (mAnimation == null) { enabled = false; Destroy(this); }
    }

    private void Update()
    {
        if (!mAnimation.isPlaying)
        {
            if (mCallbackObject != null)
            {
                Invoke("CallbackSend", mCallbackWait);
                this.enabled = false;
                return;
            }
            Destroy(this.gameObject);
        }
     }

    private void CallbackSend()
    {
        mCallbackObject.SendMessage(mCallbackMethod, SendMessageOptions.DontRequireReceiver);
        Destroy(this.gameObject);
    }
}
