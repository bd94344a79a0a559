/*
 * Plays a named clip on the Animation found under this object and, once the clip stops, sends a
 * named message to a given object. Start makes the first instance the static singleton and
 * disables it. PlayGimmickAnimation stores the target and method, plays the clip at 1.2x speed and
 * enables the component, so Update polls until the clip ends.
 */
using UnityEngine;

/// <summary>
/// GimmickAnimation_Lion.cs
/// </summary>
public class GimmickAnimation_Lion : MonoBehaviour
{
	public static GimmickAnimation_Lion sGimmickAnimation;
	
	private string mCallbackMethod;
	private Animation mAnimation;
	private GameObject mResumeObject;
	
	// Use this for initialization
	void Start()
	{
		// A second instance disables itself and leaves the existing singleton in place.
		if (sGimmickAnimation != null)
		{
			Debug.LogError( "GimmickAnimation_Lion is Singleton[" + this.name + "] is Already Exist!" );
			enabled = false;
			return;
		}
		
		sGimmickAnimation = this;
	
		mAnimation = GetComponentInChildren<Animation>();
		if (mAnimation == null)
		{
			Debug.LogError( "Animation Not Found @ ["+this.name+"].Destroy \"GimmickAnimation_Lion\" @ ["+this.name+"]." );
			Destroy(this);
			return;
		}
		
		enabled = false;
	}
	
	// Update is called once per frame
	void Update()
	{
		if (! mAnimation.isPlaying)
		{
			mResumeObject.SendMessage( mCallbackMethod, SendMessageOptions.DontRequireReceiver );
			// Disabling ends the polling, so the message goes out once per play.
			enabled = false;
		}
	}
	
	
	public static bool PlayGimmickAnimation( GameObject iResumeObject, string iAnimationName , string iMethodName )
	{
		if (iResumeObject == null || iAnimationName == string.Empty || iMethodName == string.Empty)
		{
			return false;
		}
		
		sGimmickAnimation.mResumeObject = iResumeObject;
		sGimmickAnimation.mCallbackMethod = iMethodName;

		if (sGimmickAnimation.mAnimation[ iAnimationName ] == null)
		{
			return false;
		}

		sGimmickAnimation.mAnimation[ iAnimationName ].speed = 1.2f;

		// アニメーション再生
		sGimmickAnimation.mAnimation.Play( iAnimationName );
		sGimmickAnimation.enabled = true;
		
		return true;
	}
}
