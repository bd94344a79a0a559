/*
 * Tracks the player's level and experience in static state, with per-level experience costs taken
 * from the imported NormaList. Initialize builds an int-keyed map of the table, and SetState
 * restores saved values. AddExp and __AddLevel advance the level; each level-up checks level
 * trophies and grants one level-up gimmick count.
 */
using UnityEngine;
using System.Collections.Generic;				// Dictionaryクラスにアクセス.

/// <summary>レベル処理</summary>
public class Level : EL_XMLImportSingleton<Level>
{
	#region constant define
	
	/// <summary>最大値</summary>
	public const int MAX = 9999;
	
	/// <summary>レベルアップの必要経験値</summary>
	public const int EXP_BASE = 20;
	public const int EXP_GROWTH = 2;
	
	#endregion constant define
	
	#region public property
	
	/// <summary>レベルテーブル</summary>
	public LevelNorma[]	NormaList;
	#endregion public property
	
	#region public method

	/// <summary>現在のレベル取得</summary>
	public static int GetLevel()
	{
		return sLevel;
	}

	/// <summary>現在の経験値取得</summary>
	public static int GetExp()
	{
		return sExperiencePoint;
	}

	/// <summary>現在のレベルの経験値の割合を取得</summary>
	public static float GetExpPercentage()
	{
		// This is the fraction of the current level's cost already earned; for example, 15 held
		// against a cost of 20 gives 0.75.
		return ( float ) sExperiencePoint / ( float ) GetCostExp( sLevel );
	}
	
	/// <summary>必要な経験値を取得する</summary>
	public static int GetCostExp( int iCurrentLevel )
	{
		// Levels missing from the table fall back to the table's last entry.
		return sLevelNormaMap.ContainsKey( iCurrentLevel ) ? sLevelNormaMap[ iCurrentLevel ].Exp : sLevelNormas[ sLevelNormas.Length - 1 ].Exp;
	}

	/// <summary>レベル上昇</summary>
	public static void __AddLevel()
	{
		// Unlike AddExp, this throws away any experience already earned toward the next level.
		sExperiencePoint = 0;
		sLevel++;
		Trophies.CheckTrophies( TrophyType.PLAYER_LEVEL, sLevel );
		// Each level-up grants one level-up gimmick count.
		Gimmicks.AddGimmickCount( Gimmicks.LEVELUP );
	}
	#endregion public method

	#region private constant

	/// <summary>レベルテーブルデータリスト</summary>
	private static LevelNorma[]	sLevelNormas;

	/// <summary>レベルテーブルデータリストマップ</summary>
	private static EL_IDMap <int , LevelNorma>	sLevelNormaMap;
	#endregion private constant
	
	#region private variable
	
	/// <summary>
	/// Stays 0 until SetState loads saved values.
	/// </summary>
	private static int sLevel = 0;
	private static int sExperiencePoint;
	#endregion private variable
	
	#region protected method
	
	protected override void Initialize()
	{
		sLevelNormas	= NormaList;
		// GetCostExp's fallback to the last row requires NormaList to have at least one entry.
		sLevelNormaMap	= new EL_IDMap<int, LevelNorma>( sLevelNormas, 0 );
	}

	public static void SetState(int iLevel, int iExp)
	{
		sLevel = iLevel;
		sExperiencePoint = iExp;
	}

	public static void AddExp( int iExp )
	{
		sExperiencePoint += iExp;
		// At most one level is gained per call, and the excess carries over. For example, cost 20
		// with 15 held plus 30 gives 45, which leaves 25 at the new level even if 25 also meets
		// that level's cost.
		if( sExperiencePoint >= GetCostExp( sLevel ) )
		{
			sExperiencePoint -= GetCostExp( sLevel );
			sLevel++;
			Trophies.CheckTrophies( TrophyType.PLAYER_LEVEL, sLevel );
			Gimmicks.AddGimmickCount( Gimmicks.LEVELUP );
		}
	}
	#endregion protected method
}

/// <summary>
/// 難易度別 必要経験値 ノルマ
/// </summary>
[System.Serializable]
public class LevelNorma
	: EL_IDMapValue< int >
{
	/// <summary>ＩＤ(何もセットせずのデフォルト値は０)</summary>
	public int ID;
	/// <summary>レベル</summary>
	public int Level;
	/// <summary>必要経験値数</summary>
	public int Exp;

	/// <summary>ＩＤを返す</summary>
	public int GetID()
	{
		return ID;
	}
}
