/*
 * Daily bonus menu. On open it scrolls to the payable bonus and binds each slot to its bonus data.
 * Pressing the payable slot plays an effect; a coroutine then pays the bonus, turns on that slot's
 * switch and shows an OK dialog with the bonus description. After the dialog, the game is saved,
 * and only then does a touch ending close the menu. mIsAnimation blocks slot presses once the
 * effect starts, and mIsCrashCrystal marks that closing is allowed.
 */
using UnityEngine;
using System.Collections;

public class Menu_DailyBonus : ELEZ_Menu
{
	public SpriteText		TitleMessage;
	public UI_DailyBonus[]	Bonuses;
	public Transform		BonusList;
	private int mPayableIndex;
	private int mOpenBonus;
	private bool mIsAnimation;
	private bool mIsCrashCrystal = false;
	private readonly Vector3 BackLight = new Vector3( 0, 0, -100 );
	
	protected override void BringIn( GameObject iResumeObject )
	{
		base.BringIn(iResumeObject);

		// ボーナス情報を更新する
		mPayableIndex	= DailyBonuses.GetPayableBonusIndex();
		mIsAnimation	= false;
		mIsCrashCrystal	= false;
		
		// スクロール位置を合わせる
		BonusList.localPosition = new Vector3( 0, mPayableIndex * 240, 0 );
		
		for( int i = 0 ; i < Bonuses.Length ; i++ )
		{
			Bonuses[ i ].SetDailyBonus( DailyBonuses.GetDailyBonus( i ) );
		}
		
		UpdateStatus();
	}

	/// <summary>ボタンを押したときの処理</summary>
	/// <param name="iButton">Button.</param>
	public override void OnButtonPressed( ELEZ_ButtonAction iButton )
	{
		if( SceneManager.IsChangeScene() )
		{
			return;
		}
		// While idle, a press on any bonus slot is consumed here, but only the payable slot starts
		// the effect. Once the effect has started, every press goes to the base handler.
		if( ! mIsCrashCrystal && ! mIsAnimation )
		{
			for( int i = 0 ; i < Bonuses.Length ; i++ )
			{
				if( Bonuses[ i ].name == iButton.name )
				{
					if (i == mPayableIndex)
					{
						UI_SwitchObject aSwitch = Bonuses[ mPayableIndex ].GetComponentInChildren< UI_SwitchObject >();
						Transform aAnimation = UI_Manager.CreateUI<Transform>( aSwitch.transform, "UI_DailyBonus" );
						aAnimation.localPosition = BackLight;

						mIsAnimation = true;
						
						StartCoroutine( GetDailyBonusEffect() );
					}
					return;
				}
			}
		}

		base.OnButtonPressed( iButton );
	}
	
	private IEnumerator GetDailyBonusEffect()
	{
		yield return new WaitForSeconds(1.0f);
		// Payment waits one second after the press; mPayableIndex still holds the slot just paid,
		// so the switch below belongs to that slot.
		DailyBonus aBonus = DailyBonuses.PayDailyBonus();
		
		UpdateStatus();
		
		// ボーナスデータ更新後にスイッチを反映させる
		UI_SwitchObject aSwitch = Bonuses[ mPayableIndex ].GetComponentInChildren< UI_SwitchObject >();
		aSwitch.SetState(true);

		yield return new WaitForSeconds(2.0f);
		
		string aMessageFormat = GameStrings.GetString( "GetDailyBonus" );
		string aMessage = string.Format( aMessageFormat , aBonus.Description.Get() );
		
		UI_Manager.BootCommonDialogOK( this.gameObject, aMessage );
	}
	
	/// <summary>
	/// WaitForCloseDialog is called by name through Invoke after 0.5 seconds, so renaming that
	/// method stops the save and the unlock.
	/// </summary>
	private void OnDialogFinish( ELEZ_Dialog iDialog )
	{
		// ダイアログが閉じるのをちょっと待つ
		Invoke( "WaitForCloseDialog" , 0.5f );
	}
	
	private void WaitForCloseDialog()
	{
		GameData.Save( false );
		// 戻れます
		mIsCrashCrystal = true;
	}
	
	private void Update()
	{
		if( ! IsEnable() )
		{
			return;
		}
		
		if( SceneManager.IsChangeScene() )
		{
			return;
		}
		
		if( ! mIsAnimation )
		{
			return;
		}
		
		// A touch is only acted on after the bonus has been paid and the save has run.
		if ( ! mIsCrashCrystal )
		{
			return;
		}
		
		EL_InputManager.Touch aTouch = new EL_InputManager.Touch();
		
		bool aIsTouch = EL_InputManager.GetTouch( out aTouch );
		
		if ( aIsTouch && aTouch.phase == TouchPhase.Ended )
		{
			Terminate();
		}
	}
	
	private void UpdateStatus()
	{
		foreach( UI_DailyBonus aBonus in Bonuses )
		{
			// The payable index is read fresh on each call, so after payment the slots reflect the
			// updated bonus data, not mPayableIndex.
			aBonus.UpdateStatus( DailyBonuses.GetPayableBonusIndex(), ! mIsAnimation );
		}
	}
}
