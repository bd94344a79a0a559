/*
 * Moves the child Rigidbody back and forth along local z on a sine wave each physics step, between
 * MoveRangeZMin and MoveRangeZMin plus the current range. A static flag pauses every pusher at
 * once. The power-up widens the range, and a requested ending push switches to a long, wide sweep
 * once the wave nears its lowest point.
 */
using UnityEngine;

public class PusherController : MonoBehaviour {
    private const float DEFAULT_PUSHER_ZMIN  = -0.5f;
    private const float DEFAULT_PUSHER_ZMAX  = 2f;
    private const float POWERUP_PUSHER_ZMAX  = 4.5f;

    public float MoveRangeZMin;
    public float MoveRangeZMax;
    public float MoveSeconds;

    private Transform mTransform;
    private Rigidbody mRigidbody;
    private Vector3 mBasePosition;
    private float mSeconds;
    private float mMoveRange;
    private float mMoveSeconds;
    private bool mEndingPushFlag = false;

    private static bool sIsMovable;

    private void Awake() {
        mTransform = transform;
        mRigidbody = GetComponentInChildren<Rigidbody>();

        Vector3 basePos = mTransform.localPosition;
        basePos.z = MoveRangeZMin;
        mBasePosition = basePos;

        mMoveRange = (MoveRangeZMax - MoveRangeZMin);
        mMoveSeconds = MoveSeconds;
        mSeconds = 0;

        sIsMovable = true;

        // The cast truncates, so any value under one second also falls back to 2 seconds, which
        // the power-up's period is then based on too.
        if((int)MoveSeconds == 0) {
            mMoveSeconds = MoveSeconds = 2.0f;
        }
    }

    private void FixedUpdate() {
        if(!sIsMovable) return;

        // Phase runs from 0 to 2π over one period; phase 0 sits mid-range.
        float theta = 2.0f * Mathf.PI * (mSeconds / mMoveSeconds);

        if(mEndingPushFlag && Mathf.Sin(theta) < -0.9f) {
            ExecuteEndingPushSet();
        }

        // Maps sine to 0..1, so at phase π/2 the pusher reaches the base z plus the full range.
        float stride = mMoveRange * ((Mathf.Sin(theta) + 1.0f) * 0.5f);
        Vector3 nextPos = mBasePosition;
        nextPos.z += stride;
        mRigidbody.MovePosition(nextPos);

        mSeconds += Time.fixedDeltaTime;
        // A loop rather than one subtraction keeps the phase inside the period after mMoveSeconds
        // shrinks.
        while(mSeconds >= mMoveSeconds) {
            mSeconds -= mMoveSeconds;
        }
    }

    public void SetPowerupState(bool iActive) {
        if(iActive) {
            mMoveRange = (POWERUP_PUSHER_ZMAX - MoveRangeZMin);
            // With ZMin -0.5 and ZMax 2, the range grows from 2.5 to 5 and the period doubles, so
            // peak speed is unchanged.
            mMoveSeconds = MoveSeconds * ((POWERUP_PUSHER_ZMAX - MoveRangeZMin) / (MoveRangeZMax - MoveRangeZMin));
        } else {
            mMoveRange = (MoveRangeZMax - MoveRangeZMin);
            mMoveSeconds = MoveSeconds;
        }
    }

    public void SetEndingPush() {
        mEndingPushFlag = true;
    }

    private void ExecuteEndingPushSet() {
        mEndingPushFlag = false;
        mMoveRange = 8.5f;
        mMoveSeconds = 20.0f;
        // Fifteen of twenty seconds puts the phase at 3π/2, the bottom, so the new sweep starts
        // near where the old one triggered.
        mSeconds = 15.0f;
    }

    private void OnGameActiveChange(bool iActive) {
        this.enabled = iActive;
    }

    public static void SetMovable(bool iMovable) {
        sIsMovable = iMovable;
    }
}
