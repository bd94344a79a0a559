/*
 * Plays one named clip on a single registered instance and, when it finishes, sends a message to a
 * given object. PlayGimmickAnimation starts the clip at speed 1.35 and enables Update. Update
 * polls the animation and sends the callback once when it stops, then disables itself. The static
 * instance must be registered in Start before any play request.
 */
using UnityEngine;

public class GimmickAnimation_Goddess: MonoBehaviour {
	
	public static GimmickAnimation_Goddess sGimmickAnimation = null;
	
	private string mCallbackMethod;
	private Animation mAnimation;
	private GameObject mResumeObject;
	
	// Use this for initialization
	void Start () {
		
		// ゲーム中に存在するシングルトンのコンポーネントは１種類1個のみ禁止.
		if (sGimmickAnimation != null) {
			Debug.LogError("GimmickAnimation_Goddess is Singleton[" + name + "] is Already Exist!");
			// Destroy waits for the frame's end: disabled now, its Update does not run first.
			enabled = false;
			Destroy(this);
			return;
		}
		sGimmickAnimation = this;
		
		mAnimation = GetComponentInChildren<Animation>();

		if (mAnimation == null){
			Debug.LogError("Animation Not Found @ [" + name + "].Destroy \"GimmickAnimation_GoddessComponent\" @ [" + name + "].");
			Destroy(this);
			return;
		}

		// Stays disabled until a play request, so no callback fires before then.
		enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		if (!mAnimation.isPlaying){
			// Sent only once, because the component disables itself on the same frame.
			mResumeObject.SendMessage(mCallbackMethod, SendMessageOptions.DontRequireReceiver);
			enabled = false;
		}
	}

	public static void PlayGimmickAnimation(GameObject iResumeObject, string iAnimationName, string iMethodName){
		if (iResumeObject == null || iAnimationName == string.Empty || iMethodName == string.Empty){
			return;
		}
		
		// The target and method are stored before the clip check, so a missing clip leaves them
		// set while nothing plays and Update stays off.
		sGimmickAnimation.mResumeObject = iResumeObject;
		sGimmickAnimation.mCallbackMethod = iMethodName;

		if (sGimmickAnimation.mAnimation[iAnimationName] == null){
			return;
		}

		sGimmickAnimation.mAnimation[iAnimationName].speed = 1.35f;
		sGimmickAnimation.mAnimation.Play(iAnimationName);
		sGimmickAnimation.enabled = true;
	}
}
