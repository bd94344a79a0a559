/*
 * Debug panel whose two text fields show 0 after Awake and are then overwritten with the values
 * passed to SetLastCoinCount and SetCoinVert.
 */
using UnityEngine;
using System.Collections.Generic;				// Dictionaryクラスにアクセス.

public class Menu_DebugGenerateCoinStatus : ELEZ_Menu
{
	// ---- オプションボタンなどのSpriteText類 ----
	public SpriteText		LastCoinCount;
	public SpriteText		CoinVert;
	
	protected override void Awake()
	{
		base.Awake();
		
		LastCoinCount.Text = 0.ToString();
		CoinVert.Text		 = 0.ToString();
	}
	
	public void SetCoinVert( int iVert )
	{
		CoinVert.Text = iVert.ToString();
	}

	public void SetLastCoinCount( int iCoinCount )
	{
		LastCoinCount.Text = iCoinCount.ToString();
	}

}
