/*
 * Runs a countdown of TimeLimit seconds, shown on SecondsText with three decimals. When it reaches
 * zero, or DRAGON_WAIT seconds after DragonDefeat, it rotates the StagesManager right to stage
 * STAGEID_DRAGON_SIDEVIEW. Time comes from DateTime.Now differences between frames, and nothing is
 * counted until SetTimerActive(true).
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;


public class TimedStageRotation : MonoBehaviour {

    private const float DRAGON_WAIT = 3.0f;
    private const int STAGEID_DRAGON_SIDEVIEW = 4;
    public float TimeLimit = 15.0f;
    public SpriteText SecondsText;

    private bool mIsTimerActive = false;
    private float mTotalElapsedSeconds;
    private DateTime mPreviousTime;
    private StagesManager mStageManager;

    void Start()
    {
        // Needs an object tagged StageManager to exist when Start runs.
        GameObject lStageManagerObject = GameObject.FindGameObjectWithTag("StageManager");
        mStageManager = lStageManagerObject.GetComponent<StagesManager>();
        OnCountDownStart();        
        SecondsText.Text = TimeLimit.ToString("F3");
    }

    void Update()
    {
        if (!mIsTimerActive)
            return;

        TimeSpan lElapsedTimeSpan = DateTime.Now - mPreviousTime;
        // Clamped to TimeLimit, so the equality test below matches exactly once time runs out.
        mTotalElapsedSeconds = Mathf.Min((float)lElapsedTimeSpan.TotalSeconds + mTotalElapsedSeconds, TimeLimit);
        SecondsText.Text = (TimeLimit - mTotalElapsedSeconds).ToString("F3");

        if (mTotalElapsedSeconds == TimeLimit)
        {
            OnCountDownEnd();
        }

        mPreviousTime = DateTime.Now;
    }

    void OnCountDownStart()
    {
        mTotalElapsedSeconds = 0.0f;
        mPreviousTime = System.DateTime.Now;
    }

    void OnCountDownStop()
    {
    }

    void OnCountDownResume()
    {
        // Resetting the reference time keeps the time spent inactive from being counted.
        mPreviousTime = System.DateTime.Now;
    }

    void OnCountDownEnd()
    {
        mIsTimerActive = false;
        mStageManager.RotateToStage( StagesManager.ROTATE_RIGHT, STAGEID_DRAGON_SIDEVIEW );

    }

    public void SetTimerActive(bool iActive)
    {
        mIsTimerActive = iActive;

        if (mIsTimerActive)
        {
            OnCountDownResume();
        }
        else
        {
            OnCountDownStop();
        }
    }

    public void DragonDefeat()
    {
        mIsTimerActive = false;
        StartCoroutine(DragonDeathWait());
    }

    IEnumerator DragonDeathWait()
    {
        yield return new WaitForSeconds(DRAGON_WAIT);
        OnCountDownEnd();
    }
}
