using UnityEngine;

/// <summary>
/// ゲージ
/// SetValue(rate) scales the gauge's first child (the bar) along x to rate (clamped to 0..1) of the
/// width it had in the prefab.
/// </summary>
public class ELEZ_Gauge : MonoBehaviour
{
	/// <summary>バー（最初の SetValue で取る）</summary>
	private Transform mBar = null;
	/// <summary>満タンの時のバーの x スケール</summary>
	private float mFullScale = 1.0f;

	protected virtual void Start()
	{
	}

	public void SetValue( float iRate )
	{
		if( mBar == null )
		{
			mBar = transform.GetChild( 0 );
			mFullScale = mBar.localScale.x;
		}

		Vector3 aScale = mBar.localScale;
		aScale.x = mFullScale * Mathf.Clamp( iRate, 0.0f, 1.0f );
		mBar.localScale = aScale;
	}
}
