/*
 * Base hooks that pools call when handing out and taking back objects; both do nothing.
 */
using UnityEngine;

public class ReuseObject : MonoBehaviour {

	public virtual void Recycle() {
	}

	public virtual void Invalidate() {
	}
}
