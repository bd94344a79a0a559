/*
 * Forwards each trigger and collision callback this object receives from Unity, unchanged, to the
 * assigned CollisionEventReceiver's wrapped methods, so a script elsewhere can react to this
 * object's contacts.
 */
using UnityEngine;

public class CollisionEventSender : MonoBehaviour
{
    public CollisionEventReceiver Receiver;

    private void OnTriggerEnter(Collider iOther)
    {
        Receiver.WrappedOnTriggerEnter(iOther);
    }

    private void OnTriggerExit(Collider iOther)
    {
        Receiver.WrappedOnTriggerExit(iOther);
    }

    private void OnTriggerStay(Collider iOther)
    {
        Receiver.WrappedOnTriggerStay(iOther);
    }

    private void OnCollisionEnter(Collision iOther)
    {
        Receiver.WrappedOnCollisionEnter(iOther);
    }

    private void OnCollisionExit(Collision iOther)
    {
        Receiver.WrappedOnCollisionExit(iOther);
    }

    private void OnCollisionStay(Collision iOther)
    {
        Receiver.WrappedOnCollisionStay(iOther);
    }

    /// <summary>
    /// Receiver must be set, here or in the inspector, before the first contact arrives.
    /// </summary>
    public void SetReceiver(CollisionEventReceiver iReceiver)
    {
        Receiver = iReceiver;
    }
}
