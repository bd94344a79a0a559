/*
 * Relays wrapped trigger and collision calls to this object's components under the standard
 * physics message names, so other scripts receive them through their usual OnTrigger and
 * OnCollision handlers. DontRequireReceiver lets a message with no handler pass silently.
 */
using UnityEngine;

public class CollisionEventReceiver : MonoBehaviour {
	public void WrappedOnTriggerEnter(Collider iOther) { gameObject.SendMessage("OnTriggerEnter", iOther, SendMessageOptions.DontRequireReceiver); }
	public void WrappedOnTriggerExit(Collider iOther) { gameObject.SendMessage("OnTriggerExit" , iOther, SendMessageOptions.DontRequireReceiver); }
	public void WrappedOnTriggerStay(Collider iOther) { gameObject.SendMessage("OnTriggerStay" , iOther, SendMessageOptions.DontRequireReceiver); }

	public void WrappedOnCollisionEnter(Collision iOther) { gameObject.SendMessage("OnCollisionEnter", iOther, SendMessageOptions.DontRequireReceiver); }
	public void WrappedOnCollisionExit(Collision iOther) { gameObject.SendMessage("OnCollisionExit" , iOther, SendMessageOptions.DontRequireReceiver); }
	public void WrappedOnCollisionStay(Collision iOther) { gameObject.SendMessage("OnCollisionStay" , iOther, SendMessageOptions.DontRequireReceiver); }
}
