/*
 * Counts a displayed number toward a target over several frames, writing each step through either
 * a SpriteText or a UI_String found on the same object in Awake.
 */
using UnityEngine;

public class NumberAnimation : MonoBehaviour {
	public float BaseSpeed = 1.0f;
	public string DisplayFormat;
	public bool UseUIString;

	private float mNumber;
	private float mCurrentNumber;
	private float mDirection;
	private float mSpeed;

	private SpriteText mDisplay;
	private UI_String mUIString;

	public bool IsFinish() {
		return mCurrentNumber == mNumber;
	}

	public void SetValue( int iValue, bool IsForce ) {
		SetValue( (float)iValue, IsForce );
	}

	/// <summary>
	/// A forced set jumps straight to the value; otherwise only the direction is set and Update
	/// does the counting. A target equal to the current value changes nothing and refreshes no
	/// text.
	/// </summary>
	public void SetValue( float iValue, bool IsForce ) {
		mNumber = iValue;

		if( IsForce ) {
			mDirection = 0.0f;
			mCurrentNumber = mNumber;
			SetText( string.Format( DisplayFormat, mCurrentNumber ) );
		}
		else if( mNumber > mCurrentNumber ) {
			mDirection = 1.0f;
		}
		else if( mNumber < mCurrentNumber ) {
			mDirection = -1.0f;
		}
	}

	private void SetText( string iString ) {
		if( UseUIString ) {
			mUIString.SetString( iString );
		}
		else {
			mDisplay.Text = iString;
		}
	}

	private void Update() {
		if( IsFinish() ) return;

		// Speed is BaseSpeed plus a tenth of the remaining gap per second: from 0 toward 100 with
		// BaseSpeed 1 it starts at 11 per second and slows near the end.
		mSpeed = Mathf.Abs( mNumber - mCurrentNumber ) * 0.1f;

		mCurrentNumber += mDirection * ( BaseSpeed + mSpeed ) * Time.deltaTime;
		// Clamping on overshoot lands exactly on the target, which IsFinish tests with equality.
		if( 0.0f < mDirection && mNumber <= mCurrentNumber ) {
			mCurrentNumber = Mathf.Min( mCurrentNumber, mNumber );
		}
		else if( mDirection < 0.0f && mCurrentNumber <= mNumber ) {
			mCurrentNumber = Mathf.Max( mCurrentNumber, mNumber );
		}

		SetText( string.Format( DisplayFormat, mCurrentNumber ) );
	}

	private void Awake() {
		mNumber		= 0.0f;
		mCurrentNumber = 0.0f;
		mDirection	= 0.0f;
		mSpeed		= 0.0f;

		if( UseUIString ) {
			mUIString = this.GetComponent<UI_String>();	
		}
		else {
			mDisplay = this.GetComponent<SpriteText>();
		}
	}
}
