/*
 * Drives a camera rig: a singleton controller makes the main camera its child, then each
 * LateUpdate tweens the field of view, follows an optional binder attached to a target, and sums
 * active shakes into the camera's local offset. Callers request changes through
 * SetCameraParameters, Bind and Quake, and LateUpdate consumes that state after other scripts have
 * moved in Update. FOV and bind tweens are linear, and a zero duration applies the target on the
 * next frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraController : MonoBehaviour {
  public Transform MainCamera;

  /// <summary>
  /// Set in Awake, so the last controller to awaken is the one GetInstance returns; it is null
  /// before any has awakened.
  /// </summary>
  private static CameraController sInstance = null;
  public static CameraController GetInstance() { return sInstance; }
  public Camera GetCamera() { return MainCamera.camera; }

  private Transform mTransform;

	private float mDefaultFOV;
	private float mPreviousFOV;
	private float mFOV;
	private float mSeconds;
	private float mElapsedSeconds;

	private Transform mBinder;
	private Vector3 mBindPreviousPosition;
	private Quaternion mBindPreviousRotation;
	private Vector3 mBindPosition;
	private Quaternion mBindRotation;
	private float mBindSeconds;
	private float mBindElapsedSeconds;

	private Vector3 mQuakeOffset;
	private List<QuakeParameter> mQuakes;

  public void SetCameraParametersDefault() { SetCameraParametersDefault(0); }
  public void SetCameraParametersDefault(float iSeconds) { SetCameraParameters(mDefaultFOV, iSeconds); }

  public void SetCameraParameters(float iFOV) { SetCameraParameters(iFOV, 0); }
	public void SetCameraParameters(float iFOV, float iSeconds) {
		Camera camera = GetCamera();
		mPreviousFOV = camera.fov;
		mFOV = iFOV;
		// The small floor keeps mSeconds positive, which LateUpdate treats as an active tween, so
		// a zero duration still applies the FOV on the next frame.
		mSeconds = Mathf.Max(iSeconds, 0.0001f);
		mElapsedSeconds = 0.0f;
	}

  public void Bind(Transform iTransform, Vector3 iPosition, Quaternion iRotation) { Bind(iTransform, iPosition, iRotation, 0); }
	public void Bind(Transform iTransform, Vector3 iPosition, Quaternion iRotation, float iSeconds) {
		if (mBinder == null) {
			mBinder = new GameObject().transform;
			mBinder.name = "CameraBinder";
		}
		// The binder is a child of the target, so its local pose is an offset from the target and
		// the rig follows the target as it moves.
		mBinder.parent = iTransform;
		mBinder.localScale = Vector3.one;

		// The tween starts from the binder's current pose, so rebinding mid-tween continues from
		// the partial pose.
		mBindPreviousPosition = mBinder.localPosition;
		mBindPreviousRotation = mBinder.localRotation;
		mBindPosition = iPosition;
		mBindRotation = iRotation;
		mBindSeconds = Mathf.Max(iSeconds, 0.0001f);
		mBindElapsedSeconds = 0.0f;
	}
	public void Unbind() {
		if (mBinder != null) {
			// After unbinding, the rig keeps its last world pose, since LateUpdate copies a pose
			// only while a binder exists.
			Destroy(mBinder.gameObject);
			mBinder = null;
		}
	}

  public void Quake(QuakeType iType, float iForce, float iSeconds) { Quake(iType, iForce, iForce, iSeconds); }
  /// <summary>
  /// Amplitude Z is zero on this path, so shakes built from two numbers move the camera only in its
  /// local X and Y.
  /// </summary>
  public void Quake(QuakeType iType, float iX, float iY, float iSeconds) { Quake(iType, new Vector3(iX, iY), iSeconds); }
  public void Quake(QuakeType iType, Vector2 iAmplitude, float iSeconds) { Quake(iType, (Vector3)iAmplitude, iSeconds); }
  public void Quake(QuakeType iType, Vector3 iAmplitude, float iSeconds) { mQuakes.Add(new QuakeParameter(iType, iAmplitude, iSeconds)); }

  private void Awake() {
    sInstance = this;
    mTransform = transform;

		mDefaultFOV = 0.0f;
		mPreviousFOV = 0.0f;
		mFOV = 0.0f;
		mSeconds = 0.0f;
		mElapsedSeconds = 0.0f;

		mBinder = null;
		mBindPreviousPosition = Vector3.zero;
		mBindPreviousRotation = Quaternion.identity;
		mBindPosition = Vector3.zero;
		mBindRotation = Quaternion.identity;
		mBindSeconds = 0.0f;
		mBindElapsedSeconds = 0.0f;

		mQuakeOffset = Vector3.zero;
		mQuakes = new List<QuakeParameter>();

    // The camera sits at the rig's origin so that its local position carries only the shake
    // offset.
    MainCamera.parent = mTransform;

    MainCamera.localPosition = Vector3.zero;
    MainCamera.localRotation = Quaternion.identity;
    MainCamera.localScale = Vector3.one;

		Camera camera = GetCamera();
    mDefaultFOV = camera.fov;
  }

  private void LateUpdate() {
		if (0 < mSeconds) {
			Camera camera = GetCamera();
			mElapsedSeconds += Time.deltaTime;
			if (mSeconds <= mElapsedSeconds) {
				camera.fov = mFOV;
				mSeconds = 0.0f;
				mElapsedSeconds = 0.0f;
			} else {
				// Linear blend: going from 60 to 30 over 2 seconds, after 0.5 seconds the rate is
				// 0.25 and the FOV is 52.5.
				float rate = mElapsedSeconds / mSeconds;
				camera.fov = mPreviousFOV + (mFOV - mPreviousFOV) * rate;
			}
		}

		if (mBinder != null) {
			if (0 < mBindSeconds) {
				mBindElapsedSeconds += Time.deltaTime;
				if (mBindSeconds <= mBindElapsedSeconds) {
					mBinder.localPosition = mBindPosition;
					mBinder.localRotation = mBindRotation;
					mBindSeconds = 0.0f;
					mBindElapsedSeconds = 0.0f;
				} else {
					float rate = mBindElapsedSeconds / mBindSeconds;
					mBinder.localPosition = Vector3.Lerp(mBindPreviousPosition, mBindPosition, rate);
					mBinder.localRotation = Quaternion.Lerp(mBindPreviousRotation, mBindRotation, rate);
				}
			}
			// Copying the binder's world pose each frame makes the rig track the target while the
			// rig itself stays unparented.
			mTransform.position = mBinder.position;
			mTransform.rotation = mBinder.rotation;
		}

		mQuakeOffset = Vector3.zero;
		foreach (QuakeParameter quake in mQuakes) {
			quake.Update();
			mQuakeOffset += quake.GetOffset();
		}
		// A shake whose time ran out is updated once more before removal, and that last update
		// scales its offset to zero.
		mQuakes.RemoveAll(IsFinishQuake);
		// The offset is written whenever it changes, so the camera returns to zero once the
		// shakes end.
		if (mQuakeOffset != MainCamera.localPosition) {
			MainCamera.localPosition = mQuakeOffset;
		}
	}

	private static bool IsFinishQuake(QuakeParameter iQuake) { return iQuake.IsFinish(); }

  private class QuakeParameter {
		private QuakeType mType;
		private Vector3 mOffset;
		private Vector3 mAmplitude;
		private Vector3 mSineAngle;
		private float mSeconds;
		private float mRemainingSeconds;

		public QuakeParameter(QuakeType iType, Vector3 iAmplitude, float iSeconds) {
			mType = iType;
			mOffset = Vector3.zero;
			mAmplitude = iAmplitude;
			mSineAngle = Vector3.zero;
			mSeconds = iSeconds;
			mRemainingSeconds = mSeconds;
		}

		/// <summary>
		/// Exact comparison works because Update clamps the remaining time at zero.
		/// </summary>
		public bool IsFinish() { return mRemainingSeconds == 0.0f; }
		public Vector3 GetOffset() { return mOffset; }
		public void Update() {
			switch (mType) {
				case QuakeType.RANDOM:
				mOffset.x = Random.Range(-mAmplitude.x, mAmplitude.x);
				mOffset.y = Random.Range(-mAmplitude.y, mAmplitude.y);
				mOffset.z = Random.Range(-mAmplitude.z, mAmplitude.z);
				break;

				case QuakeType.SINE:
				// Each axis advances its phase by a random 36 to 108 degrees per frame, giving an
				// irregular wobble rather than a fixed frequency.
				mSineAngle.x += Random.Range(0.2f * Mathf.PI, 0.6f * Mathf.PI);
				mSineAngle.y += Random.Range(0.2f * Mathf.PI, 0.6f * Mathf.PI);
				mSineAngle.z += Random.Range(0.2f * Mathf.PI, 0.6f * Mathf.PI);
				mOffset.x = mAmplitude.x * Mathf.Sin(mSineAngle.x);
				mOffset.y = mAmplitude.y * Mathf.Sin(mSineAngle.y);
				mOffset.z = mAmplitude.z * Mathf.Sin(mSineAngle.z);
				break;
			}
			// Amplitude fades linearly with remaining time, e.g. 1 of 4 seconds left gives a
			// quarter of the amplitude; a shake of no time has none.
			mOffset *= (0 < mSeconds) ? mRemainingSeconds / mSeconds : 0.0f;
			mRemainingSeconds = Mathf.Max(mRemainingSeconds - Time.deltaTime, 0);
		}
	}
}
