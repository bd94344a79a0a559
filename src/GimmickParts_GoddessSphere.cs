using UnityEngine;

/// <summary>
/// GimmickParts_GoddessSphere.cs
/// </summary>
public class GimmickParts_GoddessSphere : MonoBehaviour
{
	public Transform[] Spheres;
	public int[] SphereCode;
	public float Interval;
	
	private bool mIsStop;
	private float mIntervalWait;
	private int mCurrentIndex;
	private int mSettedCode;
	private System.DateTime mElapesedTime;
	
	
	// Use this for initialization
	void Start()
	{
		mElapesedTime = System.DateTime.Now;
		mIsStop = false;
		
		// Only the sphere of the pattern's first code shows at start; the rest wait for the cycle.
		for (int index = 0; index < Spheres.Length; index++)
		{
			Spheres[ index ].gameObject.SetActiveRecursively( false );
		}
		
		Spheres[ SphereCode[ 0 ] ].gameObject.SetActiveRecursively( true );
	}
	
	
	// Update is called once per frame
	void Update()
	{
		if (mIsStop)
		{
			return;
		}
		
		// 処理のトリガが引かれてからの経過時間カウント
		System.TimeSpan aElapesedTimeSpan = (System.DateTime.Now - mElapesedTime);
		float aElapesedSeconds = (float)aElapesedTimeSpan.TotalSeconds;
		
		if (Interval <= aElapesedSeconds)
		{
			mElapesedTime = System.DateTime.Now;
			
			int aPreviousIndex = mCurrentIndex;
			// Wraps around the pattern, e.g. with 6 codes index 5 goes back to 0.
			mCurrentIndex = (mCurrentIndex + 1) % SphereCode.Length;
			
			// SphereCode values index into Spheres, so every code must be below Spheres.Length.
			if (SphereCode[ mCurrentIndex ] != SphereCode[ aPreviousIndex ])
			{
				Spheres[ SphereCode[ aPreviousIndex ] ].gameObject.SetActiveRecursively( false );
				Spheres[ SphereCode[ mCurrentIndex ] ].gameObject.SetActiveRecursively( true );
			}
		}
	}
	
	
	public int GetCurrentSpehereCode( )
	{
		return mSettedCode;
	}
	
	
	public void SetupSphereCodeArray( int[] iPattern )
	{
		SphereCode = iPattern;
	}
	
	public void SetSphereCode( int iSpehreCode )
	{
		for (int index = 0; index < Spheres.Length; index++)
		{
			// Shows only the sphere matching the given code and freezes the cycle until
			// UnSetSphereCode.
			Spheres[ index ].gameObject.SetActiveRecursively( iSpehreCode == index );
		}
		
		mSettedCode = iSpehreCode;
		mIsStop = true;
	}
	
	public void UnSetSphereCode( )
	{
		// The fixed sphere gives way to the one the cycle is at.
		Spheres[ mSettedCode ].gameObject.SetActiveRecursively( false );
		Spheres[ SphereCode[ mCurrentIndex ] ].gameObject.SetActiveRecursively( true );
		mIsStop = false;
	}
	
	
	
	private void OnGameActiveChange( bool iActive )
	{
		enabled = iActive;
	}
}
