/*
 * Static hub for stage gimmicks. Awake publishes the prefab list, its transform and the instance
 * to static fields. AddGimmickCount queues ids 0 to 5, and Update starts each queued id whose
 * active flag is clear while the stage allows it. Each started gimmick keeps that flag set until
 * it calls SetGimmickEeffectInActive. ActiveGimmick either shows a banner and delays
 * instantiation, through a coroutine or an EffectTerminator destroy callback named by string, or
 * instantiates at once. Gimmicks are parented here so IsGimmickActive can count children.
 */
using UnityEngine;
using System.Collections;

public class Gimmicks : MonoBehaviour
{
	/// <summary>
	/// Ids below QUEING_GIMMICKS can be queued and flagged; the higher ids are lottery results and
	/// other prefab slots used only through ActiveGimmick.
	/// </summary>
	public const int CHANDELIER						= 0;		// シャンデリア落下の音を管理する時間軸
	public const int WALL							= 1;		// 時計の針が落ちる時間軸
	public const int LION							= 2;		// オーミチャーダーが出る時間軸
	public const int LEVELUP						= 3;		// 武器が追加される時間軸
	public const int GODDESS						= 4;		// 抽選を開始する時間軸
	public const int PHANTOM						= 5;		// 怪盗を出す時間軸
	public const int QUEING_GIMMICKS				= 6;
	public const int LOTTERIED_STORY				= 6;		// ストーリーカードⅡ
	public const int LOTTERIED_TREASURE				= 7;		// 特典BOX
	public const int LOTTERIED_COIN					= 8;		// ボーナスコイン
	public const int DEFAULT_COINS					= 9;		// デフォルトで出現するボーナスゲット
	public const int LOTTERIED_SPECIAL				= 10;		// ボーナスコイン(特殊)
	public const int AUDIENCE_CHIP					= 11;		// 観客
	public const int AFTER_AUDIENCECHIP				= 12;
	public const int START_CHAPTER2DEFAULT			= 13;
	
	/// <summary>
	/// Goddess and special coin counts passed to CoinGenerator.CoinGenerate for the green bonus.
	/// </summary>
	private const int GreenBonusGoddessCoin			= 5;
	private const int GreenBonusSpecialCoin			= 10;

	/// <summary>
	/// Prefabs indexed by gimmick id.
	/// </summary>
	public	Transform[]			GimmickResources;
	
	private	static Transform	sTransform;
	private	static Transform[]	sGimmickResources;
	private static int[]		sQueingGimmickCounts	= null;
	private static bool[]		sGimmickEffectActives;
	private static StagesManager	sStagesManager;
	
	private static Gimmicks		sGimmicks;
	private void Awake()
	{
		sGimmickResources		= GimmickResources;
		sTransform				= transform;
		sGimmicks				= this;
		
		// Both arrays hold six entries, so AddGimmickCount, GetGimmickCount and
		// SetGimmickEeffectInActive accept only ids 0 to 5.
		sQueingGimmickCounts	= new int[ QUEING_GIMMICKS ];
		sGimmickEffectActives	= new bool[ QUEING_GIMMICKS ];
	}
	
	private void Update()
	{
		if( IsGimmickExecutable() ){
			// キューに登録されているイベントの処理
			for( int i = 0; i < QUEING_GIMMICKS; i++ ){
				// Each id starts at most one instance at a time. A goddess entry stays queued
				// while a trigger is alive.
				if( ( 0 < sQueingGimmickCounts[i] ) && ( sGimmickEffectActives[i] == false ) ){
					
					if( ( ( i == GODDESS ) || ( i == QUEING_GIMMICKS ) ) && Gimmick_GoddessTrigger.IsTrigger() ) {
						continue;
					}
					
					ActiveGimmick( i );
					sGimmickEffectActives[i] = true;

					sQueingGimmickCounts[i]--;
				}
			}
		}
	}
	
	public static GameObject ActiveGimmick( int iGimmickID )
	{
		// The goddess is refused while its flag is set, the stage is blocked or a trigger exists;
		// the caller gets null with nothing created.
		if( ( iGimmickID == GODDESS ) || ( iGimmickID == QUEING_GIMMICKS ) ){
			if( sGimmickEffectActives[ GODDESS ] == true || IsGimmickExecutable() == false || Gimmick_GoddessTrigger.IsTrigger() ) {
				return null;
			}
		}
		
		switch (iGimmickID) {
		// DEFAULT_COINS and any id without a case fall through to direct instantiation, which is
		// the only path that returns an object.
		case DEFAULT_COINS:
			break;
		case CHANDELIER:
		case WALL:
		case LION:
		case PHANTOM:
			// These four show the bonus banner now and instantiate after 2 s; the gimmick itself
			// must clear its flag when done.
			UI_Manager.CreateUI<Transform>( "UI_Bonus");
			SoundManager.Play( SE.BONUS_4COLOR );
			sGimmicks.DelayExecuteGimmickProxy( iGimmickID );
			return null;
		case GODDESS:
			SoundManager.Play (SE.START_GODDESS);
			Transform aVenusBonusPrefab = UI_Manager.CreateUI<Transform> ("UI_VenusSlotBonus");
			// The goddess prefab is created only when the banner object is destroyed and calls
			// InstantiateGoddess.
			aVenusBonusPrefab.GetComponent<EffectTerminator> ().SetDestroyCallback (sTransform.gameObject, "InstantiateGoddess");
			return null;
		case LEVELUP:
			Transform aLevelUpPrefab = UI_Manager.CreateUI<Transform> ("UI_LevelUp");
			aLevelUpPrefab.GetComponent<EffectTerminator> ().SetDestroyCallback (sTransform.gameObject, "InstantiateLevelUp");
			SoundManager.Play( SE.LEVELUP );
			return null;
		case LOTTERIED_TREASURE:
			Transform aUI_BonusRed =  UI_Manager.CreateUI<Transform>( "UI_Bonus_Red");
			aUI_BonusRed.GetComponent<EffectTerminator>().SetDestroyCallback(sTransform.gameObject, "InstantiateRedBonus");
			SoundManager.Play( SE.LOTTERY_HIT );
			return null;
		case LOTTERIED_SPECIAL:
			Transform aUI_BonusGreen =  UI_Manager.CreateUI<Transform>( "UI_Bonus_Green");
			aUI_BonusGreen.GetComponent<EffectTerminator>().SetDestroyCallback(sTransform.gameObject, "InstantiateGreenBonus");
			SoundManager.Play( SE.LOTTERY_HIT );
			return null;
		case LOTTERIED_COIN:
			Transform aUI_BonusBlue =  UI_Manager.CreateUI<Transform>( "UI_Bonus_Blue");
			aUI_BonusBlue.GetComponent<EffectTerminator>().SetDestroyCallback(sTransform.gameObject, "InstantiateBlueBonus");
			SoundManager.Play( SE.LOTTERY_HIT );
			return null;
		}

		// Stateの切り替わりで破壊しないようにする
		Transform aGimmick	= ( Transform )Instantiate( sGimmickResources[iGimmickID] );
		aGimmick.parent				= sTransform;
		
		return aGimmick.gameObject;
	}
	
	/// <summary>
	/// Clears the goddess flag as soon as the trigger exists; from then on the trigger's own
	/// IsTrigger flag blocks another goddess.
	/// </summary>
	void InstantiateGoddess(){
		Transform	aGimmick	= ( Transform )Instantiate( sGimmickResources[GODDESS] );
		aGimmick.parent			= sTransform;
		
		sGimmickEffectActives[GODDESS] = false;
	}
	
	void InstantiateLevelUp(){
		Transform	aGimmick	= ( Transform )Instantiate( sGimmickResources[LEVELUP] );
		aGimmick.parent			= sTransform;
		
		sGimmickEffectActives[LEVELUP] = false;
	}
	
	/// <summary>
	/// Lottery results beyond id 5 have no active flag to reset.
	/// </summary>
	void InstantiateRedBonus(){
		Transform	aGimmick	= ( Transform )Instantiate( sGimmickResources[LOTTERIED_TREASURE] );
		aGimmick.parent			= sTransform;

	}
	
	void InstantiateBlueBonus(){
		Transform	aGimmick	= ( Transform )Instantiate( sGimmickResources[LOTTERIED_COIN] );
		aGimmick.parent			= sTransform;

	}
	
	/// <summary>
	/// The green bonus has no prefab. It asks the tagged CoinGenerator for coins and does nothing
	/// if the generator is missing.
	/// </summary>
	void InstantiateGreenBonus(){
		GameObject	aObject			= GameObject.FindWithTag( "CoinGenerator" );
		if( aObject == null ){
			return;
		}
		
		CoinGenerator	aCoinGenerator	= aObject.GetComponent<CoinGenerator>();
		if( aCoinGenerator == null ){
			return;
		}
		
		aCoinGenerator.CoinGenerate( GreenBonusGoddessCoin, GreenBonusSpecialCoin, 0 );
	}
	
	private void DelayExecuteGimmickProxy( int iGimmickID )
	{
		StartCoroutine( DeleyExecuteGimmick( iGimmickID ) );
	}
	
	private IEnumerator DeleyExecuteGimmick( int iGimmickID )
	{
		// eventを最初から出すと、ギミックが終わる前にゴルディが退場してしまうので少し待つ
		yield return new WaitForSeconds(2.0f);
		
		Transform	aGimmick	= ( Transform )Instantiate( sGimmickResources[iGimmickID] );
		aGimmick.parent				= sTransform;
	}
	
	public static void SetGimmickEeffectInActive( int iGimmickID )
	{
		sGimmickEffectActives[iGimmickID]	= false;
	}
	
	/// <summary>
	/// Goddess requests are capped at 5 queued; seven calls leave 5.
	/// </summary>
	public static void AddGimmickCount( int iGimmickID )
	{
		sQueingGimmickCounts[iGimmickID]++;
		
		if( iGimmickID == GODDESS ){
			sQueingGimmickCounts[GODDESS]	= Mathf.Min( sQueingGimmickCounts[GODDESS], 5);
		}
	}
	
	public static int GetGimmickCount( int iGimmickID )
	{
		return sQueingGimmickCounts[iGimmickID];
	}
	
	/// <summary>
	/// Finds StagesManager lazily and returns false until it exists. Gimmicks run only when the
	/// stage is not moving, no scene is playing, no story result is pending and StagesManager
	/// allows them.
	/// </summary>
	private static bool IsGimmickExecutable()
	{
		if( sStagesManager == null ){
			GameObject	aObject		= GameObject.FindWithTag( "StageManager" );
			if( aObject == null ){
				return false;
			}

			sStagesManager	= aObject.GetComponent<StagesManager>();
			if( sStagesManager == null ){
				return false;
			}
		}

		bool	aResult	= true;
		aResult	= aResult && ( sStagesManager.IsStageMoving() == false );
		aResult	= aResult && ( TimeTable.IsScenePlaying() == false );
		aResult = aResult && ( Gimmick_GoddessTrigger.IsStoryLotteried() == false );
		aResult = aResult && ( sStagesManager.IsGimmickExecutable() == true );

		return aResult;
	}
	
	//MEMO: Goddessギミックか
	private static bool IsGoddessGimmick( int iGimmickID )
	{
		return ( iGimmickID == GODDESS ) || ( iGimmickID == QUEING_GIMMICKS );
	}

	/// <summary>
	/// True when this object has two or more children.
	/// </summary>
	public static bool IsGimmickActive()
	{
		if( sTransform == null ){
			return false;
		}
		
		return !(( sTransform.GetChildCount() - 1 ) == 0);
	}
	
	/// <summary>
	/// Stops Update, deactivates the whole hierarchy and empties the queues; the active flags are
	/// left as they are.
	/// </summary>
	public static void CleanAllGimmick()
	{
		sGimmicks.enabled = false;
		sTransform.gameObject.SetActiveRecursively( false );
		
		for (int i = 0; i < QUEING_GIMMICKS; ++i) {
			sQueingGimmickCounts[i] = 0;
		}
	}
}
