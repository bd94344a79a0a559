/*
 * Fills one achievement list entry from an ID, name, clear flag and new flag. When the entry is
 * new, it spawns a badge and drives that badge's animation by hand each frame, using wall-clock
 * time since setup.
 */
using System;
using UnityEngine;

public class AchievementItem : MonoBehaviour
{
    public SpriteText AchievementNo;
    public SpriteText AchievementName;
    public Transform  ClearBadge;
    public Transform  NewLocator;
    int               mID;
    string            mName;
    bool              mIsClear;
    bool              mIsNew;
    DateTime          mStartTime;
    Animation         mNewAnimation;

    public void SetupItemInformation(int iID, string iName, bool iIsClear, bool iIsNew)
    {
        mID           = iID;
        mName         = iName;
        mIsClear      = iIsClear;
        mIsNew        = iIsNew;
        // Cleared first so that a repeated setup without the new flag leaves Update with nothing
        // to drive.
        mNewAnimation = null;

        // D3 pads the number to three digits, so ID 7 shows as 007.
        AchievementNo.Text     = mID.ToString("D3");
        AchievementName.Text   = mName;
        ClearBadge.gameObject.active = mIsClear;
        if (mIsNew) {
            Transform new_ = UI_Manager.CreateUI<Transform>("UI_New");
            new_.parent        = NewLocator;
            new_.localPosition = Vector3.zero;
            new_.localRotation = Quaternion.identity;
            new_.localScale    = Vector3.one;
            mNewAnimation      = new_.GetComponent<Animation>();
            mStartTime         = DateTime.Now;
        }
    }

    public void Update()
    {
        if (mNewAnimation != null) {
            TimeSpan elapsedTime = DateTime.Now - mStartTime;
            float    seconds     = (float)elapsedTime.TotalSeconds;
            // Every state gets the same elapsed wall-clock time, so the badge's clips play in step
            // from setup, whatever Time.timeScale is.
            foreach (AnimationState animState in mNewAnimation) {
                animState.time = seconds;
            }
        }
    }
}
