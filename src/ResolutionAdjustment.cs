/*
 * Scales one axis of its transform against a width scale passed to OnResolutionAdjustment. When
 * IsUpdateAdjustment is set, it reapplies the scale in LateUpdate after Scale changes.
 */
using UnityEngine;

public class ResolutionAdjustment : MonoBehaviour {
	public enum AdjustType {
		AUTO,
		WIDTH,
		HEIGHT,
	}

	public AdjustType AdjustmentType;

	public Vector3 Scale = Vector3.one;

	public bool IsUpdateAdjustment;

	private Transform  mTransform;
	private Vector3    mCurrentScale;
	private float	   mCurrentScaleWidth;
	private AdjustType mType;
	private float	   mRate;

	private void OnResolutionAdjustment(float iScaleWidth) {
		if(iScaleWidth == mCurrentScaleWidth)
			return;
	
		// In AUTO mode, a value below 1.0 scales height by that value, otherwise width by its
		// inverse: 0.8 scales y by 0.8, and 1.25 scales x by 0.8.
		mType = AdjustmentType == AdjustType.AUTO ? (iScaleWidth < 1.0F ? AdjustType.HEIGHT : AdjustType.WIDTH) : AdjustmentType;

		switch(mType) {
			case AdjustType.WIDTH:
				mRate = 1.0F / iScaleWidth;
				break;

			case AdjustType.HEIGHT:
				mRate = iScaleWidth;
				break;
		}

		Adjustment();

		mCurrentScaleWidth = iScaleWidth;
	}

	private void Adjustment() {
		Vector3 scale = Scale;

		switch(mType) {
			case AdjustType.WIDTH:
				scale.x *= mRate;
				break;

			case AdjustType.HEIGHT:
				scale.y *= mRate;
				break;
		}

		mTransform.localScale = scale;
		mCurrentScale         = Scale;
	}

	private void UpdateScale() {
		if(Scale != mCurrentScale) {
			Adjustment();
		}
	}

	void Awake() {
		mTransform         = this.transform;
		mCurrentScale      = Scale;
		mCurrentScaleWidth = 1.0F;
		mType              = AdjustmentType;
		mRate              = 1.0F;

		// Without live updates, the authored local scale becomes the base scale.
		if(!IsUpdateAdjustment) {
			Scale = mTransform.localScale;
		}
	}

	void Start() {
		enabled = IsUpdateAdjustment;
	}

	void LateUpdate() {
		UpdateScale();
	}
}
