/*
 * Touch-driven inertial scrolling. A touch that begins inside ScrollArea, or anywhere when none is
 * set, starts sampling. Each moved frame becomes a velocity scaled by ScrollRate, and on release
 * the velocity becomes the average of the last eight samples. Every frame the velocity is added to
 * the scroll offset and decayed by DecayRate; when not touching, the offset is pulled back toward
 * its bounds by BackRate. The bounds are stored with ScrollMax negated, so valid offsets run from
 * -ScrollMax to ScrollMin.
 */
using UnityEngine;

public class UI_Scroll : MonoBehaviour
{
    private const int SAMPLING_FRAME = 8;

    public UI_Area ScrollArea;

    public float ScrollRate = 1.0f;

    public float DecayRate = 0.9f;

    public float BackRate = 0.2f;

    private bool mEnabled;
    public void SetEnabled(bool iEnabled){ mEnabled = iEnabled; }
    public bool IsEnabled(){ return mEnabled; }

    private Vector2 mPosition;

    private Vector2 mVelocity;

    private bool mIsSampling;
    public bool IsSampling(){ return mIsSampling; }

    private Vector2[] mSamples;
    private int mSampleIndex;

    private Vector2 mScroll;
    public Vector2 GetVelocity(){ return mVelocity; }
    public void SetScroll(Vector2 iScroll){ mScroll = iScroll; }
    public Vector2 GetScroll(){ return mScroll; }

    private Vector2 mScrollMin;
    public void SetScrollMin(Vector2 iScroll){ mScrollMin = iScroll; }
    public Vector2 GetScrollMin(){ return mScrollMin; }

    private Vector2 mScrollMax;
    public void SetScrollMax(Vector2 iScroll){ mScrollMax = iScroll; }
    public Vector2 GetScrollMax(){ return mScrollMax; }

    /// <summary>
    /// Clears velocity and samples but leaves mIsSampling unchanged.
    /// </summary>
    public void Stop()
    {
        mVelocity = Vector2.zero;

        InitializeSamples();
    }

    protected virtual void Awake()
    {
        mEnabled = true;

        mPosition = Vector2.zero;

        mVelocity = Vector2.zero;

        mIsSampling = false;

        mSamples = new Vector2[SAMPLING_FRAME];
        mSampleIndex = 0;

        mScroll = Vector2.zero;
        mScrollMin = Vector2.zero;
        mScrollMax = Vector2.zero;

        InitializeSamples();
    }

    protected virtual void Update()
    {
        EL_InputManager.Touch aTouch;
        if(mEnabled && EL_InputManager.GetTouch(out aTouch))
        {
            if(aTouch.phase == TouchPhase.Began)
            {
                if(ScrollArea == null || ScrollArea.IsArea(aTouch.position))
                {
                    mIsSampling = true;
                    mPosition = aTouch.position;
                    InitializeSamples();
                }
            }
            else if(aTouch.phase == TouchPhase.Ended)
            {
                // Samples are zero-filled at touch start, so unfilled slots count as zero: two
                // moved frames of (16, 0) average to (4, 0).
                mVelocity = GetSamplesVelocity();
                InitializeSamples();
            }
            else if(mIsSampling)
            {
                // Per-frame finger movement since the last frame, scaled by ScrollRate.
                mVelocity = (aTouch.position - mPosition) * ScrollRate;
                mPosition = aTouch.position;
                AddSample(mVelocity);
            }
        }
        else
        {
            // Any frame without a touch, or with scrolling disabled, ends sampling, which lets the
            // spring-back below run.
            mIsSampling = false;
        }

        mScroll += mVelocity;

        // With DecayRate 0.9, velocity falls to about 43% of its value after eight frames.
        mVelocity *= DecayRate;

        if(mIsSampling == false)
        {
            Vector2 aMoveVector = Vector2.zero;
            // Example: mScrollMin.x 0 and mScroll.x 10 give a move of -10, of which BackRate 0.2
            // applies -2 this frame.
            if(mScroll.x > mScrollMin.x)
            {
                //左端を突破しているので戻す
                aMoveVector.x = mScrollMin.x - mScroll.x;
            }
            if(mScroll.x < -mScrollMax.x)
            {
                //右端を突破しているので戻す
                aMoveVector.x = -mScrollMax.x - mScroll.x;
            }
            if(mScroll.y > mScrollMin.y)
            {
                //上端を突破しているので戻す
                aMoveVector.y = mScrollMin.y - mScroll.y;
            }
            if(mScroll.y < -mScrollMax.y)
            {
                //下端を突破しているので戻す
                aMoveVector.y = -mScrollMax.y - mScroll.y;
            }
            mScroll += aMoveVector * BackRate;
        }
    }

    private void InitializeSamples()
    {
        // Writing eight zeros advances the index through the whole ring, which leaves it back at
        // 0.
        mSampleIndex = 0;
        for(int aSampleIndex = 0; aSampleIndex < SAMPLING_FRAME; ++aSampleIndex)
        {
            AddSample(Vector2.zero);
        }
    }

    private void AddSample(Vector2 iSample)
    {
        mSamples[mSampleIndex] = iSample;

        // Increments, then wraps 7 back to 0, so the buffer always holds the latest eight samples.
        mSampleIndex = ++mSampleIndex % SAMPLING_FRAME;
    }

    private Vector2 GetSamplesVelocity()
    {
        Vector2 aVelocity = Vector2.zero;
        for(int aSampleIndex = 0; aSampleIndex < SAMPLING_FRAME; ++aSampleIndex)
        {
            aVelocity += mSamples[aSampleIndex];
        }
        aVelocity /= SAMPLING_FRAME;
        return aVelocity;
    }
}
