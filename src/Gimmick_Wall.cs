/*
 * Plays the up clip on every child Animation, counts ActiveSeconds down, then plays the down clip.
 * When the down clip ends it clears the WALL flag in Gimmicks and destroys itself.
 */
using UnityEngine;

public class Gimmick_Wall : MonoBehaviour
{
	private const string	ANIMATION_UP	= "LightAnimation";
	private const string	ANIMATION_DOWN	= "LightAnimation_Down";
	
	public float ActiveSeconds;
	private float mLastSeconds;
	private bool  mIsDowningAnimation;
	
	Animation[]		mAnimations;

	private void Awake()
	{
		mLastSeconds			= ActiveSeconds;
		mIsDowningAnimation		= false;
	}
	
	private void Start()
	{
		mAnimations		= GetComponentsInChildren<Animation>();

		foreach( Animation aAnimation in mAnimations ){
			aAnimation.Play( ANIMATION_UP );
		}
	}
	
	private void Update()
	{
		mLastSeconds		-= Time.deltaTime;
		if( ( mIsDowningAnimation == false ) && ( mLastSeconds < 0f ) ){
			mIsDowningAnimation		= true;
			
			foreach( Animation aAnimation in mAnimations ){
				aAnimation.Play( ANIMATION_DOWN );
			}
		}
		
		// Only the first Animation is checked, so the finish time follows that clip's length
		// alone.
		if( ( mIsDowningAnimation == true ) && ( mAnimations[0].isPlaying == false ) ){
			enabled		= false;
			
			Gimmicks.SetGimmickEeffectInActive( Gimmicks.WALL );
			Destroy( gameObject );
		}
	}
}
