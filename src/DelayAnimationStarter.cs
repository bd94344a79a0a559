/*
 * Starts the first Animation found on this object or its children after DelaySeconds, playing its
 * clip named "Animation" at 0.9 speed.
 */
using UnityEngine;

public class DelayAnimationStarter : MonoBehaviour
{
    public float DelaySeconds = 0;

    private Animation mAnimation = null;

    private void Start()
    {
        mAnimation = (Animation)GetComponentInChildren(typeof(Animation));
        Invoke("DelayAnimationStart", DelaySeconds);
    }

    private void DelayAnimationStart()
    {
        mAnimation["Animation"].speed = 0.9f;
        mAnimation.Play();
    }
}
