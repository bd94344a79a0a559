/*
 * Holds the item table and one countdown timer per time-limited item effect. Initialize copies the
 * imported ItemList into a static array and ID map for lookups. UseItem either adds coins at once
 * or fills the timer slot indexed by (int)ItemType and switches that power-up on. Update counts
 * each nonzero slot down by frame time while both the active and timer flags are set, and
 * OnTimerFinish switches the power-up off at zero. SetItemEffectTime must supply the timer array
 * before items are used or restored.
 */
using UnityEngine;
using System.Collections.Generic;				// Dictionaryクラスにアクセス.

public class Items
		:EL_XMLImportSingleton<Items>
{

	/// <summary>効果時間の定数</summary>
	public const float EFFECT_TIME_SMALL = 900.0f;
	/// <summary>
	/// Durations in seconds: 900, 1800 and 3600 are 15, 30 and 60 minutes.
	/// </summary>
	public const float EFFECT_TIME_MEDIUM = 1800.0f;
	public const float EFFECT_TIME_LARGE = 3600.0f;

	/// <summary>アイテムデーターリスト</summary>
	public Item[] ItemList;

	/// <summary>アイテムのデーターリスト</summary>
	private static Item[] sItems = null;

	/// <summary>アイテムデーターリストマップ</summary>
	private static EL_IDMap<string , Item> sItemMap;

	/// <summary>アイテム効果用の時間</summary>
	private static float[] sItemEffectSeconds;

	/// <summary>マネージャー</summary>
	private static StagesManager sStageManager;

	/// <summary>
	/// アイテム効果があるかどうかのフラグ
	/// </summary>
	private static bool sIsItemActive;

	/// <summary>
	/// タイマーをまわすかどうかのフラグ
	/// </summary>
	private static bool sIsTimerActive;

	/// <summary>
	/// アイテムデータを取得する
	/// </summary>
	/// <param name="iItemID">アイテムＩＤ</param>
	public static Item  GetItem( string iItemID )
	{
		return sItemMap.ContainsKey( iItemID ) ? sItemMap[ iItemID ] : null;
	}
	
	/// <summary>
	/// Returns the shared array itself, so any change a caller makes is seen by every later lookup.
	/// </summary>
	public static Item[] GetItems()
	{
		return sItems;
	}

	/// <summary>
	/// Makes two passes over the table. The first counts matching rows so the result can be sized
	/// exactly, and the second fills it in table order. If nothing matches, the result is an empty
	/// array.
	/// </summary>
	public static Item[] GetItemsByItemTabType( ItemTabType iTabType )
	{
		int count = 0;
		for( int i = 0; i < sItems.Length; i++ )
		{
			if( sItems[i].Type == iTabType )
			{
				count++; 
			}
		}

		int j = 0;
		Item[] items = new Item[count];
		for( int i=0; i < sItems.Length; i++ )
		{
			if( sItems[i].Type == iTabType )
			{
				items[j] = sItems[i];
				j++;
			}
		}
		return items;
	}
	
	/// <summary>
	/// アイテム効果用時間設定
	/// </summary>
	/// <param name="iItemEffectSeconds">アイテム効果時間</param>
	public static void SetItemEffectTime( float[] iItemEffectSeconds )
	{
		// The array is stored by reference, so Update and UseTimeLimitedItem change the caller's
		// array in place. This method only ever sets the active flag, so an all-zero array leaves
		// an earlier true value as it is.
		sItemEffectSeconds = iItemEffectSeconds;
		for(int i=0; i < iItemEffectSeconds.Length; ++i )
		{
			if( sItemEffectSeconds[i] != 0.0f )
			{
				sIsItemActive = true;
				break;
			}
		}
	}
	
	/// <summary>
	/// アイテム効果用時間取得
	/// </summary>
	public static float[] GetItemEffectTime()
	{
		return sItemEffectSeconds;
	}
	
	/// <summary>
	/// ゲームシーケンス中のアイテムをロードする
	/// </summary>
	public static void LoadItemEffects()
	{
		// Restores saved timers: each slot with time left turns its power-up back on with that
		// remaining time, using the slot index as the ItemType.
		for( int i=0; i < sItemEffectSeconds.Length; ++i )
		{
			if( 0.0f < sItemEffectSeconds[i] )
			{
				UseTimeLimitedItem( ( ItemType ) i, sItemEffectSeconds[i] );
			}
		}
	}

	/// <summary>初期化</summary>
	protected override void Initialize()
	{
		sItems = ItemList;
		sItemMap = new EL_IDMap< string, Item >( sItems, string.Empty );
	}

	/// <summary>
	/// ローカル時間を動かす
	/// </summary>
	private void Update()
	{
		// Both flags must be set for timers to run; clearing the timer flag pauses countdowns
		// without losing remaining time.
		if( ! sIsItemActive )
		{
			return;
		}
		if( ! sIsTimerActive )
		{
			return;
		}
		for( int i = 0; i < sItemEffectSeconds.Length; ++i )
		{
			if( sItemEffectSeconds[i] != 0.0f )
			{
				// Clamped at zero so an overshoot lands exactly on 0. For example, 0.01 left with
				// a 0.016 frame gives 0. The equality test below then fires once, and the != 0
				// test skips the slot on later frames.
				sItemEffectSeconds[i] = Mathf.Max( 0.0f, sItemEffectSeconds[i] - Time.deltaTime ); 
				if( sItemEffectSeconds[i] == 0.0f )
				{
					OnTimerFinish( ( ItemType ) i );
				}
			}
		}
	}
	
	/// <summary>
	/// タイマー終了処理
	/// </summary>
	private void OnTimerFinish( ItemType iItemType )
	{
		// Switches off the same power-up that UseTimeLimitedItem switched on; a type with no case
		// here, such as COIN, only refreshes the flag below.
		switch( iItemType )
		{
		case ItemType.FEVER:
			Gimmick_GoddessTrigger.SetPowerupState( false );
			break;
		case ItemType.PRIZE:
			CoinGenerator.SetPowerupState( false );
			break;
		case ItemType.HEAL:
			PlayCoin.SetPowerupState( false );
			break;
		case ItemType.GET:
			sStageManager.GetAreaPowerUpEnable(false);
			break;
		case ItemType.PUSH:
			sStageManager.PusherPowerUpEnable(false);
			break;
		}
		// Timers stop being driven once every slot is zero.
		bool isAnyItem = false;
		for( int i = 0; i < sItemEffectSeconds.Length; ++i )
		{
			if( sItemEffectSeconds[i] != 0.0f )
			{
				isAnyItem = true;
				break;
			}
		}
		sIsItemActive = isAnyItem;
	}
	
	/// <summary>
	/// アイテムを持っているかどうかをみる
	/// </summary>
	public static bool IsItemEffect( ItemType iItemType )
	{
		switch( iItemType )
		{
		case ItemType.FEVER:
			// Slots are indexed by (int)ItemType, the same as the timer writes.
			return ( 0.0f < sItemEffectSeconds[( int )ItemType.FEVER] );
		case ItemType.PRIZE:
			return ( 0.0f < sItemEffectSeconds[( int )ItemType.PRIZE] );
		case ItemType.HEAL:
			return ( 0.0f < sItemEffectSeconds[( int )ItemType.HEAL] );
		case ItemType.GET:
			return ( 0.0f < sItemEffectSeconds[( int )ItemType.GET] );
		case ItemType.PUSH:
			return ( 0.0f < sItemEffectSeconds[( int )ItemType.PUSH] );
		}
		// Any type without its own case, such as COIN, reports no effect.
		return false;
	}
	
	/// <summary>
	/// アイテムのタイマーを動かすかどうかのON/OFF
	/// </summary>
	public static void SetTimerActive( bool iActive )
	{
		sIsTimerActive = iActive;
	}
	
	/// <summary>
	/// アイテムを使う
	/// </summary>
	public static void UseItem( string iItemID )
	{
		Item item = GetItem( iItemID );
		// COIN items add Count coins at once; every other type uses Count as the effect duration
		// in seconds. iItemID must name an existing item.
		if( item.EffectType== ItemType.COIN )
		{
			PlayCoin.Add(item.Count );
		}
		else
		{
			UseTimeLimitedItem( item.EffectType ,item.Count );
		}
	}
	
	/// <summary>
	/// 時間制限のあるアイテムを有効にする
	/// </summary>
	private static void UseTimeLimitedItem( ItemType iItemType, float iEffectTime )
	{
		// The stage manager is found by tag on first use and cached. If the tagged object has no
		// StagesManager, nothing is enabled.
		if( sStageManager == null )
		{
			GameObject stageManager = GameObject.FindGameObjectWithTag("StageManager");
			sStageManager = stageManager.GetComponent<StagesManager>();
			if( sStageManager == null )
			{
				return;
			}
		}
		sIsItemActive = true;
		if( sItemEffectSeconds == null )
		{
			Debug.LogError( "sItemEffectSeconds is null" );
			return;
		}
		// The slot index is the enum value cast to int, the same indexing that IsItemEffect and
		// OnTimerFinish use.
		sItemEffectSeconds[( int )iItemType] = iEffectTime;
		switch( iItemType )
		{
		case ItemType.FEVER:
			Gimmick_GoddessTrigger.SetPowerupState( true );
			break;
		case ItemType.PRIZE:
			CoinGenerator.SetPowerupState( true );
			break;
		case ItemType.HEAL:
			PlayCoin.SetPowerupState( true );
			break;
		case ItemType.GET:
			sStageManager.GetAreaPowerUpEnable(true);
			break;
		case ItemType.PUSH:
			sStageManager.PusherPowerUpEnable(true);
			break;
		}
	}
}
