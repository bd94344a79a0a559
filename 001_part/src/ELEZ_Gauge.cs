using UnityEngine;

/// <summary>
/// Bar gauge: SetValue(rate) scales the gauge's first child (the bar) along x to rate (clamped to
/// 0..1) of the width it had in the prefab.
/// </summary>
public class ELEZ_Gauge : MonoBehaviour
{
    private Transform mBar = null;
    private float mFullScale = 1.0f;

    protected virtual void Start()
    {
        FindBar();
    }

    public void SetValue(float iRate)
    {
        FindBar();
        if(mBar == null)
        {
            return;
        }

        Vector3 aScale = mBar.localScale;
        aScale.x = mFullScale * Mathf.Clamp(iRate, 0.0f, 1.0f);
        mBar.localScale = aScale;
    }

    /// <summary>
    /// Takes the bar and its full width once, at Start or at the first SetValue if that comes
    /// first.
    /// </summary>
    private void FindBar()
    {
        if(mBar != null || transform.childCount == 0)
        {
            return;
        }

        mBar = transform.GetChild(0);
        mFullScale = mBar.localScale.x;
    }
}
