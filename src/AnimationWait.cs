using UnityEngine;

/// <summary>
/// Destroys its own object once the child animation stops playing, for one-shot effects.
/// </summary>
public class AnimationWait : MonoBehaviour
{
    Animation mAnimation;

    // Use this for initialization
    void Start()
    {
        mAnimation = GetComponentInChildren<Animation>();
    }

    // Update is called once per frame
    void Update()
    {
        // Checked every frame, so the animation must already be playing by the first Update or the
        // object is removed at once.
        if (!mAnimation.isPlaying)
        {
            Destroy(gameObject);
        }
    }
}
