/*
 * Debug menu for changing game state by hand. Boot resets the selectors and reads the current coin
 * count. OnButtonPressed handles toggle and close buttons by their names. It handles button groups
 * by group name plus the Up, Down or Fire caller inside them, stepping cyclic indexes, editing
 * coins with a variable step, rotating stages or firing gimmicks. UpdateStatus writes every
 * current value back to the text fields.
 */
using UnityEngine;
using System.Collections.Generic;				// Dictionaryクラスにアクセス.

public class Menu_Debug : ELEZ_Menu
{
	// ---- オブジェクト ----
	public Renderer 	BackGround;
	
	// ---- オプションボタンなどのSpriteText類 ----
	public SpriteText		CoinCount;
	public SpriteText		CoinCountAdd;
	public SpriteText		CoinType;
	public SpriteText		DebugMenuBG;
	public SpriteText		DebugRender;
	public SpriteText		GimmickType;

	/// <summary>
	/// Stage numbers run from 1 to 6.
	/// </summary>
	private int mCurrentScene = 1;
	private int mGimmickType = 0;
	private int mCoinType = 0;
	private int mCoinCount = 0;
	private int mCoinCountAdd = 0;
	private int mLoadCharacterCount = 0;

	/// <summary>
	/// mCoinType only cycles through these names for display; nothing in this menu acts on the
	/// chosen type.
	/// </summary>
	private readonly string[] COINTYPE_NAME = new string[]{
		"Normal",
		"Chandelier",
		"Lion",
		"Wall",
		"Goddess",
		"Phantom",
		"Gimmick",
	};
	
	/// <summary>
	/// Each name has a matching case in GimmickCallByName, which compares these exact strings.
	/// </summary>
	private readonly string[] GIMMICK_NAME = new string[]{
		"Chandelier",
		"Lion",
		"Wall",
		"Phantom",
		"LevelUp",
		"Goddess",
		"Story",
		"Treasure",
		"Coin",
	};

	public override void Boot( GameObject iResumeObject )
	{
		mCoinType = 0;
		mGimmickType = 0;
		mCoinCountAdd = 1;

		mCoinCount = PlayCoin.Get();
		UpdateStatus();
		
		base.Boot(iResumeObject);
	}
	
	public override void OnButtonPressed( ELEZ_ButtonAction iButton )
	{
		if( iButton.name == "DebugMenuBG" )
		{
			BackGround.enabled = !BackGround.enabled;
			UpdateStatus();
			return;
		}
		if( iButton.name == "DebugRender" )
		{
			GameDebug.SetDebugRender( ! GameDebug.IsDebugRender() );
			UpdateStatus();
			return;
		}

		if ( iButton.name == "Close" )
		{
			this.Terminate();
			return;
		}

		var aGroup = iButton as ELEZ_ButtonGroup;
		if( aGroup != null )
		{
			if ( aGroup.name == "StageRotate" )
			{
				var aCaller = aGroup.GetCaller();
				
				if ( aCaller.name == "Up" )
				{
					GameObject aStageManagerObject = GameObject.FindGameObjectWithTag("StageManager");
      				StagesManager	aStageManager =  aStageManagerObject.GetComponent<StagesManager>();

					// Steps forward through 1 to 6 with wrap: 6 becomes (6 % 6) + 1 = 1.
					mCurrentScene = ( mCurrentScene % 6 ) + 1;

					aStageManager.RotateToStage( StagesManager.ROTATE_LEFT, mCurrentScene );
				}
				else if ( aCaller.name == "Down" )
				{
					GameObject aStageManagerObject = GameObject.FindGameObjectWithTag("StageManager");
      				StagesManager	aStageManager =  aStageManagerObject.GetComponent<StagesManager>();

					// Steps back with wrap, since adding 4 then taking the modulo acts as
					// subtracting one. For example, 1 gives (5 % 6) + 1 = 6, and 3 gives (7 % 6) +
					// 1 = 2.
					mCurrentScene = ( (mCurrentScene + 4) % 6 ) + 1;

					aStageManager.RotateToStage( StagesManager.ROTATE_RIGHT, mCurrentScene );
				}

				return;
			}
			if ( aGroup.name == "CoinCount" )
			{
				var aCaller = aGroup.GetCaller();
				
				if ( aCaller.name == "Up" )
				{
					// Coins stay within 0 to 99999 and go straight to PlayCoin, starting from the
					// count read at Boot.
					mCoinCount = Mathf.Min(mCoinCount + mCoinCountAdd, 99999);
					PlayCoin.Set(mCoinCount);
					
					UpdateStatus();
				}
				else if ( aCaller.name == "Down" )
				{
					mCoinCount = Mathf.Max(mCoinCount - mCoinCountAdd, 0);
					PlayCoin.Set(mCoinCount);
					
					UpdateStatus();
				}

				return;
			}
			if ( aGroup.name == "CoinCountAdd" )
			{
				var aCaller = aGroup.GetCaller();
				int aCount = 1;
				
				// Finds the largest power of ten not above the step, e.g. a step of 350 gives 100,
				// so Up adds one to the step's leading digit.
				for( ; mCoinCountAdd >= aCount * 10; aCount *= 10 );
				
				if ( aCaller.name == "Up" )
				{
					mCoinCountAdd = Mathf.Min(mCoinCountAdd + aCount, 100000);
					UpdateStatus();
				}
				else if ( aCaller.name == "Down" )
				{
					// At an exact power of ten, Down drops to the next digit, so 100 becomes 100 -
					// 10 = 90 rather than 0. A step of 1 subtracts 0 and stays 1.
					if( aCount == mCoinCountAdd )
					{
						aCount /= 10;
					}
					
					mCoinCountAdd = Mathf.Max(mCoinCountAdd - aCount, 0);
					UpdateStatus();
				}
				return;
			}
			if ( aGroup.name == "CoinType" )
			{
				var aCaller = aGroup.GetCaller();
				
				if ( aCaller.name == "Up" )
				{
					mCoinType = ( mCoinType + 1 ) % COINTYPE_NAME.Length;
					UpdateStatus();
				}
				else if ( aCaller.name == "Down" )
				{
					// Adding Length - 1 before the modulo steps back without going negative; with
					// seven names, 0 becomes 6.
					mCoinType = ( mCoinType + COINTYPE_NAME.Length - 1 ) % COINTYPE_NAME.Length;
					UpdateStatus();
				}

				return;
			}

			if ( aGroup.name == "GimmickType" )
			{
				var aCaller = aGroup.GetCaller();
				
				if ( aCaller.name == "Up" )
				{
					mGimmickType = ( mGimmickType + 1 ) % GIMMICK_NAME.Length;
					UpdateStatus();
				}
				else if ( aCaller.name == "Down" )
				{
					mGimmickType = ( mGimmickType + GIMMICK_NAME.Length - 1 ) % GIMMICK_NAME.Length;
					UpdateStatus();
				}
				else if ( aCaller.name == "Fire" )
				{
					GimmickCallByName( GIMMICK_NAME[mGimmickType] );
				}
			}
			
			// The GimmickType branch has no return, so a press there also reaches this check and
			// the base handler below.
			if ( aGroup.name == "ResetGame" )
			{
				this.Terminate();
				GameData.Reset();
				SceneManager.RequestScene( Game.Scene.TITLE, true );
			}
		}
		
		base.OnButtonPressed(iButton);
	}
	
	private void GimmickCallByName( string iName )
	{
		switch( iName )
		{
		case "LevelUp":
			// Jumps one level at once, discarding current experience.
			Level.__AddLevel();
			break;
		case "Chandelier":
			Gimmicks.AddGimmickCount( Gimmicks.CHANDELIER );
			break;
		case "Lion":
			Gimmicks.AddGimmickCount( Gimmicks.LION );
			break;
		case "Wall":
			Gimmicks.AddGimmickCount( Gimmicks.WALL );
			break;
		case "Phantom":
			Gimmicks.AddGimmickCount( Gimmicks.PHANTOM );
			break;
		case "Goddess":
			Gimmicks.AddGimmickCount( Gimmicks.GODDESS );
			break;
		case "Story":
			// Story, Treasure and Coin activate a gimmick directly through ActiveGimmick, while
			// the others add to a gimmick count.
			Gimmicks.ActiveGimmick( Gimmicks.LOTTERIED_STORY );
			break;
		case "Treasure":
			Gimmicks.ActiveGimmick( Gimmicks.LOTTERIED_TREASURE );
			break;
		case "Coin":
			Gimmicks.ActiveGimmick( Gimmicks.LOTTERIED_COIN );
			break;
		}
	}

	private void UpdateStatus()
	{
		DebugMenuBG.Text = BackGround.enabled.ToString();
		DebugRender.Text = GameDebug.IsDebugRender().ToString();
		CoinType.Text = COINTYPE_NAME[ mCoinType ];
		CoinCount.Text = mCoinCount.ToString();
		CoinCountAdd.Text = mCoinCountAdd.ToString();
		
		// Gray marks a setting that is off.
		DebugMenuBG.SetColor(BackGround.enabled 			? Color.white : Color.gray );
		DebugRender.SetColor(GameDebug.IsDebugRender()	? Color.white : Color.gray );
		
		GimmickType.Text = GIMMICK_NAME[ mGimmickType ];
	}
}
