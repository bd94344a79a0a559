/*
 * Spawns GimmickSphereCount spheres under a tilted locator and gives each a pattern row from
 * SPHERECODES. Update spins them, evenly spaced, around a unit circle once per CycleSecond.
 * SwitchOrbit starts a move along the locator's y axis. During that move, Update raises or lowers
 * y over one second and normalizes each position. At the top it stacks all spheres at one point,
 * disables itself and enters MOVETO_ANIMATION_END.
 */
using UnityEngine;

/// <summary>
/// Gimmick_Goddess.cs
/// </summary>
public class Gimmick_Goddess : MonoBehaviour
{
	private const float ANIMATION_TO = 20f;
	
	public const int NONE							= 0;
	public const int MOVETO_ANIMATION_START			= 1;
	public const int MOVETO_ANIMATION_END			= 2;
	public const int MOVETO_ORBITOR_START			= 3;
	public const int MOVETO_ORBITOR_END				= 4;
	
	public const int SPHERE_NONE					= 0;
	public const int SPHERE_STORY					= 1;
	public const int SPHERE_TREASURE				= 2;
	public const int SPHERE_COIN					= 3;
	public const int SPHERE_SPCEIAL					= 4;
	
	public Transform GimmickSphereResource;
	public int GimmickSphereCount;
	public float CycleSecond;
	public float OrbitRadius;
	public Vector3 OrbitSlopeRotation;
	public Vector3 OrbitSlopePosition;
	
	/// <summary>
	/// パターンテーブル
	/// </summary>
	private readonly int[][] SPHERECODES = new int[][]
	{
		new int[]{ SPHERE_NONE, SPHERE_STORY, SPHERE_NONE, SPHERE_TREASURE, SPHERE_NONE, SPHERE_COIN },
		new int[]{ SPHERE_NONE, SPHERE_STORY, SPHERE_TREASURE, SPHERE_COIN, SPHERE_TREASURE, SPHERE_STORY, SPHERE_NONE },
		new int[]{ SPHERE_COIN, SPHERE_STORY, SPHERE_NONE, SPHERE_TREASURE, SPHERE_STORY, SPHERE_COIN, SPHERE_NONE, SPHERE_TREASURE, SPHERE_COIN, SPHERE_STORY, SPHERE_TREASURE }
	};

	private Transform mTransform;
	private Transform mSlopeLocator;
	private Transform[] mSpheres;
	
	private float mElapseSeconds;
	private System.DateTime mPreviousUpdateDateTime;
	
	private int mState;
	private bool mFirstFrame;
	private float mMoveStatusElapseSeconds;
	private System.DateTime mPreviousMoveStatus;
	
	
	// Use this for initialization
	void Start()
	{
		mTransform = this.transform;
		
		GameObject aSlopeLocator = new GameObject( "LocatorSlope" );
		mSlopeLocator = aSlopeLocator.transform;
		mSlopeLocator.parent = mTransform;
		mSlopeLocator.localPosition = OrbitSlopePosition;
		mSlopeLocator.localRotation = Quaternion.Euler( OrbitSlopeRotation );
		
		mSpheres = new Transform[ GimmickSphereCount ];
		
		for (int index = 0; index < GimmickSphereCount; index++)
		{
			mSpheres[ index ] = (Transform)Instantiate( GimmickSphereResource );
			mSpheres[ index ].parent = mSlopeLocator;
			mSpheres[ index ].localRotation = Quaternion.identity;
			
			GimmickParts_GoddessSphere aSphere = mSpheres[ index ].GetComponent<GimmickParts_GoddessSphere>();
			// SPHERECODES has three rows, so GimmickSphereCount must be at most 3 here.
			aSphere.SetupSphereCodeArray( SPHERECODES[ index ] );
		}
		
		mPreviousUpdateDateTime = System.DateTime.Now;
		mState = NONE;
		mPreviousMoveStatus = System.DateTime.Now;
	}
	
	
	// Update is called once per frame
	void Update()
	{
		// 処理のトリガが引かれてからの経過時間カウント
		mElapseSeconds += (float)(System.DateTime.Now - mPreviousUpdateDateTime).TotalSeconds;

		// With CycleSecond 4, one second elapsed gives pi/2; each sphere adds its share of a full
		// turn, so three spheres sit 120 degrees apart.
		float aCycleRadian = 2 * Mathf.PI * (mElapseSeconds / CycleSecond);
		
		for (int index = 0; index < GimmickSphereCount; index++)
		{
			Vector3 aNextPosition = mSpheres[ index ].localPosition;
			aNextPosition.x = Mathf.Cos( (aCycleRadian + (2 * Mathf.PI / GimmickSphereCount) * index) );
			aNextPosition.z = Mathf.Sin( aCycleRadian + (2 * Mathf.PI / GimmickSphereCount) * index );

			if (mState != NONE)
			{
				// Scaled so that y runs from 0 to ANIMATION_TO in one second of real time; 0.5 s
				// gives 10.
				float aMoveStatusElapseSeconds = (float)(System.DateTime.Now - mPreviousMoveStatus).TotalSeconds * ANIMATION_TO;
				
				if (mState == MOVETO_ORBITOR_START)
				{
					// The return move counts y down from ANIMATION_TO and reaches 0 after one
					// second.
					aMoveStatusElapseSeconds = ANIMATION_TO - aMoveStatusElapseSeconds;
				}

				aNextPosition.y = Mathf.Clamp( aMoveStatusElapseSeconds, 0f, ANIMATION_TO );
				
				// Right after SwitchOrbit, y sits at its starting bound, which would end the move
				// at once; the flag skips the checks for that frame.
				if (! mFirstFrame)
				{
					// 始点
					if (aNextPosition.y == 0f)
					{
						mState = NONE;
						mPreviousMoveStatus = System.DateTime.Now;
					}
					
					// 終点
					if (aNextPosition.y == ANIMATION_TO)
					{
						mPreviousMoveStatus = System.DateTime.Now;
						
						// A point such as (1,20,0) normalizes to about (0.05,0.999,0), so all
						// spheres gather near the top.
						aNextPosition.Normalize();
						for (int aInnerIndex = 0; aInnerIndex < GimmickSphereCount; aInnerIndex++)
						{
							mSpheres[ aInnerIndex ].localPosition = aNextPosition;
						}
						
						this.enabled = false;
						mState = MOVETO_ANIMATION_END;
						return;
					}
				}
				
				mFirstFrame = false;
				// Normalizing keeps each sphere on the unit sphere, so a rising y pulls the ring
				// in toward the pole.
				aNextPosition.Normalize();
			}
			
			mSpheres[ index ].localPosition = aNextPosition;
		}
		
		// Update does not run while the component is disabled, so the first frame after
		// re-enabling adds the whole paused time to the angle.
		mPreviousUpdateDateTime = System.DateTime.Now;
	}


	/// <summary>
	/// コインシャワーモードのON/OFF
	/// </summary>
	public void SwitchOrbit( bool iEnabled )
	{
		// Orbiting or returning starts a move out, and a move out starts a return, so repeated
		// calls toggle the direction.
		switch (mState)
		{
		case NONE:
		case MOVETO_ORBITOR_START:
		case MOVETO_ORBITOR_END:
			mState = MOVETO_ANIMATION_START;
			break;
		case MOVETO_ANIMATION_START:
		case MOVETO_ANIMATION_END:
			mState = MOVETO_ORBITOR_START;
			break;
		}
		
		mPreviousMoveStatus = System.DateTime.Now;
		mFirstFrame = true;
		// Passing false records the new state and its start time but holds the spheres until the
		// component is enabled.
		enabled = iEnabled;
	}
	
	
	/// <summary>
	/// オーブ軌道状態取得
	/// </summary>
	public int GetMoveState()
	{
		return mState;
	}
	
	
	/// <summary>
	/// オーブオブジェクトTransform取得
	/// </summary>
	public Transform[] GetSphereTransforms()
	{
		return mSpheres;
	}
	
	
	public GimmickParts_GoddessSphere GetSphereByIndex( int iIndex )
	{
		return mSpheres[ iIndex ].GetComponent<GimmickParts_GoddessSphere>();
	}
	
	
	public GimmickParts_GoddessSphere[] GetSpheres()
	{
		return GetComponentsInChildren<GimmickParts_GoddessSphere>();
	}
	
	
	#region System Methods
	
	private void OnGameActiveChange( bool iActive )
	{
		enabled = iActive;
	}
	
	#endregion	
}
