/*
 * Runs one goddess slot lottery at a time; a second copy destroys itself while the static trigger
 * flag is set. Start plays an intro animation, and its callback finds the sphere and enables
 * Update. Update then steps through a state machine: forward sphere animation, a slot coroutine
 * that draws the result and stops three sphere codes, the result effect, the reverse animation,
 * and an outro whose callback destroys the object. Gimmicks reads the static flags exposed at the
 * end of the class to hold back the goddess queue and to pause gimmicks during a story result.
 */
using UnityEngine;
using System.Collections;

public class Gimmick_GoddessTrigger : MonoBehaviour
{
	/// <summary>
	/// Both names are resolved through ActerChanger.GetAnimation and passed to
	/// GimmickAnimation_Goddess together with the name of the method to call when the animation
	/// ends.
	/// </summary>
	private const string ANIMATION_START			= "GoddessAnimation";
	private const string ANIMATION_END				= "GoddessAnimation_Back";
	
	/// <summary>
	/// States run in the order NONE, ANIMATE, SLOT, EFFECT, ANIMATE_INVERSE, END; the numbers do
	/// not follow that order and are only compared for equality.
	/// </summary>
	private const int STATE_NONE					= 0;
	private const int STATE_ANIMATE					= 1;
	private const int STATE_SLOT					= 6;
	private const int STATE_EFFECT					= 2;
	private const int STATE_ANIMATE_INVERSE			= 3;
	private const int STATE_END						= 4;
	
	private const int	FEVER_POWERUP_RATE			= 5;
	
	/// <summary>
	/// The slot coroutine ticks 20 times, 0.1 s apart. Sphere 0 settles on tick 13, sphere 1 on
	/// tick 16 and sphere 2 on tick 19, so they land left to right about 0.3 s apart.
	/// </summary>
	private const int	RANDOM_SPHERE_COUNT			= 20;
	private const int	STOP_SPHERE_1				= 13;
	private const int	STOP_SPHERE_2				= 16;
	private const int	STOP_SPHERE_3				= 19;
	/// <summary>
	/// Sphere index i uses the clip named with i + 1 in two digits, e.g. index 0 gives
	/// "MoveSphere01".
	/// </summary>
	private const string ANIMATION_FORMAT = "MoveSphere{0:00}";
	
	/// <summary>
	/// If the spawned object has one of these names, ExecuteLottery replaces the drawn result with
	/// the matching one.
	/// </summary>
	private const string DEBUG_STORY				= "Gimmick_GoddessTrigger_Story(Clone)";
	private const string DEBUG_TREASURE				= "Gimmick_GoddessTrigger_Treasure(Clone)";
	private const string DEBUG_COIN					= "Gimmick_GoddessTrigger_Coin(Clone)";
	private const string DEBUG_SPECIAL				= "Gimmick_GoddessTrigger_Special(Clone)";
	
	/// <summary>
	/// EffectStartTime and EffectWaitTime are both counted from the end of the slot spin.
	/// AnimationPlayRate scales clip speed in both directions.
	/// </summary>
	public float					EffectWaitTime		= 4f;
	public float					EffectStartTime		= 0.5f;
	public float					AnimationPlayRate	= 0.75f;
	
	public GoddessLottery				LotteryInformation;
	
	private Gimmick_Goddess			mGoddessSphere;
	private Transform[]				mGoddessSphereArray;
	private Animation[]				mGoddessSphereAnimations;
	
	/// <summary>
	/// The sphere's local pose saved by SwitchSphereAxis(true) and put back by
	/// SwitchSphereAxis(false).
	/// </summary>
	private Vector3					mGoddessSphereAxisPosition;
	private Quaternion				mGoddessSphereAxisRotation;
	private int						mState;
	private bool					mEffectDisplayed;
	/// <summary>
	/// Real time one direction of the sphere animation takes, computed by SetupSphereAnimation.
	/// </summary>
	private float					mAnimationSeconds;
	/// <summary>
	/// Despite its name, this holds the moment the current timed phase began; ANIMATE, EFFECT and
	/// ANIMATE_INVERSE each measure elapsed wall-clock time from it.
	/// </summary>
	private System.DateTime			mAnimationEndTime;
	
	private GoddessLottery		mCurrentLotteryInformation;
	private int				mLotteryResult;
	private int[]				mLotteryArray;
	
	/// <summary>
	/// sIsPowerUp grants one redraw on a miss. sIsTrigger marks a live instance. sIsStoryLotteried
	/// keeps Gimmicks from running until the story scene change starts.
	/// </summary>
	private static bool				sIsPowerUp	= false;
	private static bool				sIsTrigger	= false;
	private static bool				sIsStoryLotteried	= false;
	
	private static StagesManager	sStagesManager = null;

	/// <summary>
	/// Update stays disabled until ResumeGoddessAnimationStart has found the sphere and reset
	/// mState; running it earlier would touch null sphere references.
	/// </summary>
	private void Start()
	{
		if( sIsTrigger ){
			Object.Destroy( gameObject );
			return;
		}
		
		sIsTrigger	= true;
		
		enabled	= false;
		
		GimmickAnimation_Goddess.PlayGimmickAnimation( gameObject, ActerChanger.GetAnimation( ANIMATION_START ),
														"ResumeGoddessAnimationStart" );
	}
	
	private void Update()
	{
		switch( mState ){
		// NONE lasts one frame: it caches the clips, moves the sphere to its parent's origin and
		// plays the clips forward.
		case STATE_NONE:
			mState = STATE_ANIMATE;
			SetupSphereAnimation();
			
			SwitchSphereAxis( true );
			PlaySphereAnimation( false );
			
			// memorize animation end time.
			mAnimationEndTime = System.DateTime.Now;
			break;
		case STATE_ANIMATE:
			System.TimeSpan	aDiff			= System.DateTime.Now - mAnimationEndTime;
			float			aAnimationTime	= (float)aDiff.TotalSeconds;
			
			// Waits for the longest clip, scaled by the play rate, before spinning the slot.
			if( mAnimationSeconds <= aAnimationTime ){
				mState				= STATE_SLOT;
			}
			break;
		case STATE_SLOT:
			// Disabling stops Update from entering SLOT again and starting a second coroutine; the
			// coroutine sets EFFECT and re-enables the component when it finishes.
			enabled	= false;
			
			StartCoroutine( StartRandamizeEffect() );
			break;
		case STATE_EFFECT:
			System.TimeSpan	aEffectDiff		= System.DateTime.Now - mAnimationEndTime;
			float			aEffectTime		= (float)aEffectDiff.TotalSeconds;
			
			// With the defaults, the effect appears 0.5 s into the window and the reverse
			// animation starts at 4 s. A story result disables Update inside SetEffectDisplay, but
			// the clock keeps running, so the reverse can start on the first frame after
			// WaitAnotherGimmickEnd re-enables it.
			if( ( mEffectDisplayed == false ) && ( EffectStartTime <= aEffectTime ) ){
				SetEffectDisplay( mLotteryResult );
				mEffectDisplayed = true;
			}
			
			if( EffectWaitTime <= aEffectTime ){
				mAnimationEndTime	= System.DateTime.Now;
				
				mState				= STATE_ANIMATE_INVERSE;
				PlaySphereAnimation( true );
			}
			break;
		case STATE_ANIMATE_INVERSE:
			System.TimeSpan	aInverseDiff	= System.DateTime.Now - mAnimationEndTime;
			float			aInverseTime	= (float)aInverseDiff.TotalSeconds;
			
			// Once the reverse finishes, the clips stop, the saved pose is restored, the orbit
			// resumes and the sphere codes are cleared.
			if( mAnimationSeconds <= aInverseTime ){
				StopSphereAnimation();
				
				SwitchSphereAxis( false );
				mGoddessSphere.SwitchOrbit( true );
			
				mState		= STATE_END;
				
				UnSetSphereColors();
			}
			break;
		case STATE_END:
			// Disabling makes END start the outro only once; ResumeGoddessAnimationEnd runs when
			// it finishes.
			enabled	= false;
			
			GimmickAnimation_Goddess.PlayGimmickAnimation( gameObject, ActerChanger.GetAnimation( ANIMATION_END ),
															"ResumeGoddessAnimationEnd" );
			break;
		}
	}
	
	/// <summary>
	/// Called when the intro animation ends. The StagesManager lookup is cached in a static field,
	/// so later instances skip the tag search.
	/// </summary>
	private void ResumeGoddessAnimationStart()
	{
		GameObject	aObject			= GameObject.FindGameObjectWithTag( "GoddessSphere" );
		mGoddessSphere				= aObject.GetComponent<Gimmick_Goddess>();
		mGoddessSphere.SwitchOrbit( false );
		
		mGoddessSphereArray			= mGoddessSphere.GetSphereTransforms();
		mGoddessSphereAnimations	= new Animation[ mGoddessSphereArray.Length ];
		
		mState			= STATE_NONE;
		mEffectDisplayed	= false;
		
		if( sStagesManager == null ){
			GameObject	aStageObj	= GameObject.FindGameObjectWithTag( "StageManager" );
			sStagesManager			= aStageObj.GetComponent<StagesManager>();
		}
		
		enabled			= true;
	}
	
	/// <summary>
	/// Releasing sIsTrigger lets a new trigger start and lets Gimmicks activate queued goddess
	/// entries again.
	/// </summary>
	private void ResumeGoddessAnimationEnd()
	{
		mGoddessSphere				= null;
		mGoddessSphereArray			= null;
		mGoddessSphereAnimations	= null;
		sIsTrigger					= false;
		
		if( Tutorial.IsFinish() == false )
			GetAreaController.SetTutorialGetCoin( true );
		
		// destroy myself.
		Destroy( gameObject );
	}
	
	/// <summary>
	/// Every sphere must have an Animation component holding its indexed clip. The longest clip
	/// sets the phase length so all spheres finish: lengths 1.5 s and 2.0 s at rate 0.75 give 2.0 /
	/// 0.75 ≈ 2.67 s.
	/// </summary>
	private void SetupSphereAnimation()
	{
		float	aLongest	= 0f;
		
		for( int i = 0; i < mGoddessSphereArray.Length; i++ ){
			string		aAnimationName				= string.Format( ANIMATION_FORMAT, i + 1 );
			Animation	aAnimation					= mGoddessSphereArray[ i ].gameObject.GetComponent<Animation>();
			mGoddessSphereAnimations[ i ]			= aAnimation;
			
			if( aLongest <= aAnimation[ aAnimationName ].length ){
				aLongest	= aAnimation[ aAnimationName ].length;
			}
		}
		
		mAnimationSeconds	= aLongest * (1f / AnimationPlayRate);
	}
	
	/// <summary>
	/// Calls must be paired, store first and restore later; restoring without a prior store puts
	/// the sphere at the origin.
	/// </summary>
	private void SwitchSphereAxis( bool iStore )
	{
		if( iStore == true ){
			mGoddessSphereAxisPosition				= mGoddessSphere.transform.localPosition;
			mGoddessSphereAxisRotation				= mGoddessSphere.transform.localRotation;
			mGoddessSphere.transform.localPosition	= Vector3.zero;
			mGoddessSphere.transform.localRotation	= Quaternion.identity;
		}else{
			mGoddessSphere.transform.localPosition	= mGoddessSphereAxisPosition;
			mGoddessSphere.transform.localRotation	= mGoddessSphereAxisRotation;
			mGoddessSphereAxisPosition				= Vector3.zero;
			mGoddessSphereAxisRotation				= Quaternion.identity;
		}
	}
	
	/// <summary>
	/// Reversed playback uses negative speed from the clip's end, so it runs back to time 0 in the
	/// same mAnimationSeconds as the forward run.
	/// </summary>
	private void PlaySphereAnimation( bool iInverse )
	{
		for( int i = 0; i < mGoddessSphereArray.Length; i++ ){
			string	aAnimationName	= string.Format( ANIMATION_FORMAT, i + 1 );
			
			mGoddessSphereAnimations[ i ][ aAnimationName ].speed	= iInverse ? ( -AnimationPlayRate ) : AnimationPlayRate;
			mGoddessSphereAnimations[ i ][ aAnimationName ].time	= iInverse ? mGoddessSphereAnimations[ i ][ aAnimationName ].length : 0f;
			
			mGoddessSphereAnimations[ i ].Play( aAnimationName );
		}
	}
	
	private void StopSphereAnimation()
	{
		for( int i = 0; i < mGoddessSphereArray.Length; i++ ){
			string	aAnimationName	= string.Format( ANIMATION_FORMAT, i + 1 );
			
			mGoddessSphereAnimations[ i ].Stop( aAnimationName );
		}
	}
	
	/// <summary>
	/// On a miss, each sphere gets a random code from 0 to 3. If all codes match, one random sphere
	/// becomes (code + 1) % length; with three spheres all at 2, that sphere becomes 0. On a hit,
	/// every sphere shows the result, with the special result drawn as code 0.
	/// </summary>
	private void SetSphereColors( int iLotteryResult )
	{
		int	aLength	= mGoddessSphereArray.Length;
		
		GimmickParts_GoddessSphere	aSphere;
		
		if( iLotteryResult == Gimmick_Goddess.SPHERE_NONE )
		{
			int[]	aCodes	= new int[ aLength ];
			
			for( int i = 0; i < aLength; i++ ){
				// how to itelate numbers between 0..3.
				aCodes[ i ]	= Random.Range( 0, 4 );
			
				aSphere		= mGoddessSphere.GetSphereByIndex( i );
				aSphere.SetSphereCode( aCodes[ i ] );
			}
			
			bool aIsSame = true;
			for( int i = 1; i < aLength; ++i ) {
				aIsSame &= aCodes[i-1] == aCodes[i];
			}
			
			if( aIsSame ) {
				int aSelected = Random.Range( 0, aLength );
				
				aSphere		= mGoddessSphere.GetSphereByIndex( aSelected );
				aSphere.SetSphereCode( ( aCodes[0] + 1 ) % aLength );
			}
		}else{
			// The special result is drawn with code 0, the same as StartRandamizeEffect does.
			if( iLotteryResult == Gimmick_Goddess.SPHERE_SPCEIAL ){
				iLotteryResult	= 0;
			}
			
			for( int i = 0; i < aLength; i++ ){
				aSphere		= mGoddessSphere.GetSphereByIndex( i );
				aSphere.SetSphereCode( iLotteryResult );
			}
		}
	}
	
	private void UnSetSphereColors()
	{
		int	aLength	= mGoddessSphereArray.Length;
		
		for( int i = 0; i < aLength; i++ ){
			mGoddessSphere.GetSphereByIndex( i ).UnSetSphereCode();
		}
	}
	
	/// <summary>
	/// The lottery is drawn before the spin so the landing codes are known in advance. Spheres 0 to
	/// 2 are read and set by index, so the sphere needs at least three entries.
	/// </summary>
	private IEnumerator StartRandamizeEffect()
	{
		ExecuteLottery();
		
		int aSphereCodeCount = 4;
		bool aIsHit = ( mLotteryResult != Gimmick_Goddess.SPHERE_NONE );
		int aSphereCode = ( aIsHit && mLotteryResult == Gimmick_Goddess.SPHERE_SPCEIAL ) ? 0 : mLotteryResult;
		
		int[] aSphereColors = new int[3];
		for( int i = 0; i < 3; ++i ) {
			GimmickParts_GoddessSphere aSphere = mGoddessSphere.GetSphereByIndex( i );
			aSphereColors[i] = aSphere.GetCurrentSpehereCode();
		}
		
		for (int i = 0; i < RANDOM_SPHERE_COUNT; i++)
		{
			yield return new WaitForSeconds(0.1f);
			
			// While a sphere's stop tick is still ahead, it takes a new random code on every tick;
			// sphere 2 spins on ticks 0 to 18.
			if( i < STOP_SPHERE_3) {
				aSphereColors[2] = Random.Range( 0, aSphereCodeCount );
				
				GimmickParts_GoddessSphere aSphere3		= mGoddessSphere.GetSphereByIndex( 2 );
				aSphere3.SetSphereCode( aSphereColors[2] );
			}
			
			if( i < STOP_SPHERE_2 ) {
				aSphereColors[1] = Random.Range( 0, aSphereCodeCount );
				
				GimmickParts_GoddessSphere aSphere2		= mGoddessSphere.GetSphereByIndex( 1 );
				aSphere2.SetSphereCode( aSphereColors[1] );
			}
			
			if( i < STOP_SPHERE_1 ) {
				aSphereColors[0] = Random.Range( 0, aSphereCodeCount );
				
				GimmickParts_GoddessSphere aSphere1		= mGoddessSphere.GetSphereByIndex( 0 );
				aSphere1.SetSphereCode( aSphereColors[0] );
			}
			
			// On a miss, sphere 2 takes sphere 1's code plus one, modulo 4, so it never equals
			// sphere 1 and the row never matches fully; sphere 1 showing 3 gives 0.
			if( i == STOP_SPHERE_3 ) {
				
				int aNotHitCode = ( mGoddessSphere.GetSphereByIndex( 1 ).GetCurrentSpehereCode() + 1 ) % aSphereCodeCount;
				
				GimmickParts_GoddessSphere aSphere3		= mGoddessSphere.GetSphereByIndex( 2 );
				aSphere3.SetSphereCode( aIsHit? aSphereCode: aNotHitCode );
				
				SoundManager.Play( SE.COIN_COLLISION );
			}
			
			if( i == STOP_SPHERE_2 ) {
				
				GimmickParts_GoddessSphere aSphere2		= mGoddessSphere.GetSphereByIndex( 1 );
				// On a miss, spheres 0 and 1 land on random codes, which may match each other.
				aSphere2.SetSphereCode( aIsHit? aSphereCode: Random.Range( 0, aSphereCodeCount ) );
				
				SoundManager.Play( SE.COIN_COLLISION );
			}
			
			if( i == STOP_SPHERE_1 ) {
				
				GimmickParts_GoddessSphere aSphere1		= mGoddessSphere.GetSphereByIndex( 0 );
				aSphere1.SetSphereCode( aIsHit? aSphereCode: Random.Range( 0, aSphereCodeCount ) );
				
				SoundManager.Play( SE.COIN_COLLISION );
			}
		}
		
		// initialize state for effect calculation.
		mState		= STATE_EFFECT;
		// Starts the effect window timed in EFFECT.
		mAnimationEndTime	= System.DateTime.Now;
		
		// resume the trigger.
		yield return null;
		enabled	= true;
	}
	
	/// <summary>
	/// A miss shows nothing. Coin, special and treasure hand off to Gimmicks banners. A story
	/// result sets the static flag, pauses Update and waits in WaitAnotherGimmickEnd.
	/// </summary>
	private void SetEffectDisplay( int iEffectCode )
	{
		switch( iEffectCode )
		{
		case Gimmick_Goddess.SPHERE_NONE:
			break;
		case Gimmick_Goddess.SPHERE_COIN:
			Gimmicks.ActiveGimmick( Gimmicks.LOTTERIED_COIN );
			break;
		case Gimmick_Goddess.SPHERE_SPCEIAL:
			Gimmicks.ActiveGimmick( Gimmicks.LOTTERIED_SPECIAL );
			break;
		case Gimmick_Goddess.SPHERE_TREASURE:
			Gimmicks.ActiveGimmick( Gimmicks.LOTTERIED_TREASURE );
			break;
		case Gimmick_Goddess.SPHERE_STORY:
			sIsStoryLotteried	= true;
			enabled	= false;
			SoundManager.Play( SE.STORY );
			StartCoroutine( WaitAnotherGimmickEnd() );
			break;
		}
	}

	/// <summary>
	/// Waits 1 s, then polls every 0.5 s while Gimmicks reports more than one child. This trigger
	/// is itself a child of that object when created by InstantiateGoddess, so the poll waits for
	/// the other gimmicks to end.
	/// </summary>
	private IEnumerator WaitAnotherGimmickEnd()
	{
		yield return new WaitForSeconds(1.0f);
		
		while (Gimmicks.IsGimmickActive()==true)
		{
			yield return new WaitForSeconds(0.5f);
		}
		
		LightUpdater.GetInstance().ChangeLightState(false);
		sStagesManager.StartNextScene();
		// Clearing the flag lets the Gimmicks queue run again.
		sIsStoryLotteried	= false;

		Transform	aEffect	= UI_Manager.CreateUI<Transform>( "UI_PlayingSstory" );
		aEffect.localPosition = new Vector3( 0.0f, 0.0f, -200f );
		// The story UI loses its EffectTerminator and gets a UI_PlayingStoryEffect set up with the
		// current scene name.
		Object.Destroy( aEffect.gameObject.GetComponent<EffectTerminator>() );
		aEffect.gameObject.AddComponent<UI_PlayingStoryEffect>();

		UI_PlayingStoryEffect aPlayingStroyEffect	= aEffect.gameObject.GetComponent<UI_PlayingStoryEffect>();
		string aStoryID	= sStagesManager.StageTimeTable.GetCurrentSceneName();
		
		aPlayingStroyEffect.Setup( aStoryID );
		aPlayingStroyEffect.StartFirstAnimation();

		enabled = true;

		yield return null;
	}
	
	/// <summary>
	/// Tables are keyed "stage-chapter", e.g. stage 3 and chapter 2 give "3-2"; with no table the
	/// result is a miss. The name overrides come next and the tutorial check last, so an unfinished
	/// tutorial forces a miss even for those names. A story result updates the stage state instead
	/// of adding to the lottery count.
	/// </summary>
	private void ExecuteLottery()
	{
		int		aStageID		= StagesManager.GetStageID();
		int		aChapterID		= StagesManager.GetChapterID();
		
		string	aLotteryUid		= string.Format( "{0}-{1}", aStageID, aChapterID );
		
		mCurrentLotteryInformation	= GoddessLotteries.GetLottery( aLotteryUid );
		
		if( mCurrentLotteryInformation == null ){
			mLotteryResult = Gimmick_Goddess.SPHERE_NONE;
		}else{
			//抽選リストを生成
			GenerateLotteryArray( mCurrentLotteryInformation );
			
			//抽選回数とアレイサイズを確認
			int aLotteriedCount	= StagesManager.GetLotteryCount();
			int aLotteryMax		= mCurrentLotteryInformation.LotteryMax;
			mLotteryResult		= DrawLottery( aLotteriedCount, aLotteryMax, mLotteryArray );
		}
		
		// check debug shortcut.
		if( name == DEBUG_STORY ){
			mLotteryResult = Gimmick_Goddess.SPHERE_STORY;
		}else if( name == DEBUG_TREASURE ){
			mLotteryResult = Gimmick_Goddess.SPHERE_TREASURE;
		}else if( name == DEBUG_COIN ){
			mLotteryResult = Gimmick_Goddess.SPHERE_COIN;
		}else if( name == DEBUG_SPECIAL ){
			mLotteryResult = Gimmick_Goddess.SPHERE_SPCEIAL;
		}
		
		if( Tutorial.IsFinish() == false )
			mLotteryResult	= Gimmick_Goddess.SPHERE_NONE;
		
		if( mLotteryResult != Gimmick_Goddess.SPHERE_STORY ){
			StagesManager.AddLotteryCount();
		}else{
			StagesManager.UpdateStageState();
		}
	}
	
	/// <summary>
	/// Fills LotteryCount slots in the order story, treasure, coin, special, then misses. With
	/// LotteryCount 10, Story 1, Treasure 1, Coin 3 and SpecialCoin 0, the pool is one story, one
	/// treasure, three coins and five misses. A null or overfull table gives a one-slot array
	/// holding 0.
	/// </summary>
	private void GenerateLotteryArray( GoddessLottery iLottery )
	{
		if( iLottery == null )
		{
			Debug.LogError( "GoddessLottery iLottery is null" );
			mLotteryArray = new int[1];
			return;
		}
		else if( iLottery.LotteryCount < iLottery.Coin+iLottery.Story+iLottery.Treasure+iLottery.SpecialCoin )
		{
			Debug.LogError( "GoddessLottery iLottery is Invalid." );
			mLotteryArray = new int[1];
			return;
		}
		
		int aPos = 0;
		int aSize = iLottery.LotteryCount;
		mLotteryArray = new int[aSize];
		
		for( int i = 0; i < iLottery.Story; ++i, ++aPos )
		{
			mLotteryArray[ aPos ] = Gimmick_Goddess.SPHERE_STORY;
		}
		
		for( int i = 0; i < iLottery.Treasure; ++i, ++aPos )
		{
			mLotteryArray[ aPos ] = Gimmick_Goddess.SPHERE_TREASURE;
		}
		
		for( int i = 0; i < iLottery.Coin; ++i, ++aPos )
		{
			mLotteryArray[ aPos ] = Gimmick_Goddess.SPHERE_COIN;
		}
		
		for( int i = 0; i < iLottery.SpecialCoin; ++i, ++aPos )
		{
			mLotteryArray[ aPos ] = Gimmick_Goddess.SPHERE_SPCEIAL;
		}
		
		for( ; aPos < mLotteryArray.Length; ++aPos )
		{
			mLotteryArray[ aPos ] = Gimmick_Goddess.SPHERE_NONE;
		}
	}
	
	/// <summary>
	/// Once the draw count reaches LotteryMax, the result is story; with limit 5 and count 5, story
	/// is returned. Otherwise one uniform pick is made, and under power-up a miss is redrawn once,
	/// so a 50% miss chance drops to 25%.
	/// </summary>
	private int DrawLottery( int iLotteriedCount, int iLotteryLimit, int[] iLotteryArray )
	{
		if( iLotteryLimit <= iLotteriedCount ){
			return Gimmick_Goddess.SPHERE_STORY;
		}
		
		int aResult = iLotteryArray[ Random.Range( 0, iLotteryArray.Length ) ];
		
		if( sIsPowerUp && aResult == Gimmick_Goddess.SPHERE_NONE ) {
			
			aResult = iLotteryArray[ Random.Range( 0, iLotteryArray.Length ) ];
		}
		
		return aResult;
	}
	
	public static void SetPowerupState( bool iEnable )
	{
		sIsPowerUp = iEnable;
	}
	
	/// <summary>
	/// Clears the single-instance flag without destroying any live trigger.
	/// </summary>
	public static void SetTriggerFalse()
	{
		sIsTrigger = false;
	}
	
	public static bool IsTrigger()
	{
		return sIsTrigger;
	}

	public static bool IsStoryLotteried()
	{
		return sIsStoryLotteried;
	}

}
