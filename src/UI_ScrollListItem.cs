/*
 * Uses the object's default Animation clip as a scrubbed timeline. The scroll offset from the
 * list, plus ZeroSeconds, selects the time to sample, with speed held at zero.
 */
using UnityEngine;


public class UI_ScrollListItem : MonoBehaviour
{
    public float ZeroSeconds;

    private Animation mAnimation;
    private AnimationState mState;

    public void OnScroll( Vector2 iScroll )
    {
        SetupAnimation();

        if ( mState == null )
        {
            return;
        }

        // The offset counts frames at 60 per second: 90 plus ZeroSeconds 30 gives 2.0 s, clamped
        // to the clip length.
        float time = Mathf.Clamp( ( iScroll.x + ZeroSeconds ) / 60.0f, 0.0f, mState.length );

        if ( time != mState.time )
        {
            mState.time = time;
            mAnimation.Sample();
        }
    }

    private void Awake()
    {
        mAnimation = animation;
        mState = null;
    }

    private void SetupAnimation()
    {
        string clipName = mAnimation.clip.name;

        // If the clip has stopped, it is restarted, its state re-read and its speed frozen.
        if ( !mAnimation.IsPlaying( clipName ) )
        {
            mAnimation.Play( clipName );
            mState = mAnimation[clipName];
            mState.speed = 0.0f;
        }
    }
}
