/*
 * Schedules SetCount pairs of level-up and chandelier spawns, each parented to this object. After
 * LifeTime seconds it clears a static flag, which IsActive reports, and destroys itself.
 */
using UnityEngine;

/// <summary>
/// Gimmick_AfterAudienceTips.cs
/// </summary>
public class Gimmick_AfterAudienceTips : MonoBehaviour
{
	public int SetCount = 5;
	public int LifeTime = 45;
	public float OneSetInterval = 6.8f;
	public float LevelUpWait;
	public float ChandelierWait = 5.0f;

	public Transform Gimmick_LevelUp;
	public Transform Gimmick_Chandelier;

	private static bool sIsActive;

	// Use this for initialization
	void Awake()
	{
		// The flag is set in Awake so it already reads true before any Start runs.
		sIsActive = true;
	}

	void Start()
	{
		for (int index = 0; index < SetCount; index++)
		{
			// With the defaults and LevelUpWait 0, set index 1 spawns its level-up at 6.8 s and
			// its chandelier at 11.8 s.
			Invoke( "InstantiateLevelup", index * OneSetInterval + LevelUpWait );
			Invoke( "InstantiateChandelier", index * OneSetInterval + ChandelierWait );
		}
		
		Invoke( "SetOffToActive", LifeTime );
		enabled = false;
	}
	
	private void InstantiateLevelup()
	{
		Transform aGimmick_LevelUp = (Transform)Instantiate( Gimmick_LevelUp );
		aGimmick_LevelUp.parent = transform;
	}
	
	private void InstantiateChandelier()
	{
		Transform aGimmick_Inst = (Transform)Instantiate( Gimmick_Chandelier );
		aGimmick_Inst.parent = transform;
	}


	private void SetOffToActive()
	{
		sIsActive = false;
		Destroy( gameObject );
	}


	public static bool IsActive()
	{
		return sIsActive;
	}
}
