/*
 * Shows a sale dialog for either one prize or a whole series and turns the sold prizes into coins.
 * Callers pick the selection through one of the static SetDialogStatus overloads before the menu
 * boots, because Boot reads those statics to fill the texts and images. The prefab decides the
 * layout. A PrizeLocator gives single-prize mode with an adjustable count, and a non-empty
 * SeriesPrizeLocators gives series mode priced as a bundle. After a sale an OK dialog is shown,
 * and OnDialogFinish closes the menu.
 */
using UnityEngine;

public class Menu_SellDialogs : ELEZ_Menu {
	#region Public Methods.
	public SpriteText PrizeName;
	public SpriteText HaveCount;
	public SpriteText PrizeDescription;
	public SpriteText SellCount;
	public SpriteText SellPrice;
	public SpriteText ButtonLabel;
	public SpriteText CoinPostfix;
	public Transform PrizeLocator;
	public Transform[] SeriesPrizeLocators;

	public override void Boot(GameObject iResumeObject) {
		base.Boot(iResumeObject);

		ButtonLabel.Text = GameStrings.GetString( "Label_ConfirmPrizeSell" );
		CoinPostfix.Text = GameStrings.GetString( "Label_CoinPostFix" );

		SetPrizeInformation();
		UpdateStatus();
	}

	public override void OnButtonPressed(ELEZ_ButtonAction iButton) {
		if( iButton.name == "Button_Sell" ) {
			// Selling is refused when none of this prize is owned; the Up and Down buttons keep
			// the count itself in range.
			if( !mCurrentPrize.IsHave() ) {
				string message
					= string.Format( GameStrings.GetGameString("CantSellPrize") );

				UI_Manager.BootCommonDialogOK( gameObject, message );
				return;
			}
			else {
				mCurrentPrize.AddCount( -mCurrentSellCount );

				// Counts every unit sold, as the series sale below does.
				Prizes.AddPrizeSellCount( mCurrentSellCount );

				// Example: selling 3 at a selling price of 20 pays 60 coins.
				int addCoin = mCurrentSellCount * mPrizeSellPrice;
				PlayCoin.Add( addCoin );

				string message
					= string.Format( GameStrings.GetGameString("SellPrizeToCoins"), addCoin );
				
				UI_Manager.BootCommonDialogOK( gameObject, message );
			}
		}
		else if( iButton.name == "Button_SeriesSell" ) {
			// Series IDs start at 1 and each series holds SERIES_COUNT consecutive prize IDs, so
			// series 3 covers prize IDs 9 to 12.
			int prizeID = ( sSelectSeriesID - 1 ) * Prizes.SERIES_COUNT + 1;
			for( int i = 0; i < Prizes.SERIES_COUNT; i++ ) {
				Prize prize = Prizes.GetPrize( prizeID + i );
				// AddCount clamps at zero, so owning fewer than the series count leaves that prize
				// at 0.
				prize.AddCount( -sSelectSeriesCount );

				Prizes.AddPrizeSellCount( sSelectSeriesCount );
			}

			PlayCoin.Add( mPrizeBundlePrice );

			string message
				= string.Format( GameStrings.GetGameString("SellPrizeToCoins"), mPrizeBundlePrice );
			
			UI_Manager.BootCommonDialogOK( gameObject, message );
		}
		else if( iButton.name.StartsWith( "Button_Back" ) ) {
			Terminate();
		}
		else if( iButton.name == "Button_Up" ) {
			// Capped at the owned count: owning 4 with 4 selected, Up keeps 4.
			mCurrentSellCount = Mathf.Min( mCurrentSellCount + 1, mCurrentPrize.GetCount() );
			UpdateStatus();
		}
		else if( iButton.name == "Button_Down" ) {
			// Never below 1, so a single sale always sells at least one.
			mCurrentSellCount = Mathf.Max( mCurrentSellCount - 1, 1 );
			UpdateStatus();
		}

		// Every button, handled above or not, is also passed to the base menu.
		base.OnButtonPressed(iButton);
	}

	public static void SetDialogStatus( int iSeriesID, int iSeriesCount ) {
		// Selects series mode; iSeriesCount is matched against Prizes.BUNDLE_COUNTS when the
		// bundle price is looked up.
		sSelectSeriesID = iSeriesID;
		sSelectSeriesCount = iSeriesCount;
		sIsSeriesSelect = true;
	}

	public static void SetDialogStatus( int iPrizeID ) {
		sSelectPrizeID = iPrizeID;
		sIsSeriesSelect = false;
	}
	#endregion

	#region Private Methods or Variables.
	private Prize mCurrentPrize;
	private int mCurrentSellCount;
	private int mPrizeSellPrice;
	private int mPrizeBundlePrice;

	private static int sSelectPrizeID;
	private static int sSelectSeriesID;
	private static int sSelectSeriesCount;
	private static bool sIsSeriesSelect;

	private void OnDialogFinish(ELEZ_Dialog iDialog) {
		Terminate();
	}

	private void SetPrizeInformation() {
		// In series mode this shows the series' first prize, the one the shelf names; its ID is
		// ( sSelectSeriesID - 1 ) * SERIES_COUNT + 1.
		Prize prize = Prizes.GetPrize( sIsSeriesSelect ? ( sSelectSeriesID - 1 ) * Prizes.SERIES_COUNT + 1 : sSelectPrizeID );
		PrizeName.Text = prize.Name;
		PrizeDescription.Text = prize.Description;
		HaveCount.Text = string
			.Format( GameStrings.GetString("PrizeCountPrefix"), prize.GetCount() );

		if( PrizeLocator != null ) {
			// Drops the first child, the image left by an earlier boot, so only one image sits
			// under the locator.
			if( 0 < PrizeLocator.GetChildCount() ) {
				Transform child = PrizeLocator.GetChild(0);
				Destroy( child.gameObject );
			}

			Transform prizeImage = Prizes.GetPrizeImagesResource<Transform>( sSelectPrizeID );
			Transform instantied = Instantiate( prizeImage ) as Transform;
			instantied.parent = PrizeLocator;
			instantied.localPosition = Vector3.zero;
			
			// The sell count, prize and unit price are set only in the single-prize layout.
			mCurrentSellCount = 1;
			mCurrentPrize = prize;
			mPrizeSellPrice = prize.GetSellingPrice();
		}


		if( SeriesPrizeLocators.Length != 0 ) {
			int prizeID = ( sSelectSeriesID - 1 ) * Prizes.SERIES_COUNT + 1;
			for( int i = 0; i < Prizes.SERIES_COUNT; i++ ) {
				// SeriesPrizeLocators needs at least SERIES_COUNT entries; each gets the small
				// image of one series prize in ID order.
				if( 0 < SeriesPrizeLocators[i].GetChildCount() ) {
					Transform child = SeriesPrizeLocators[i].GetChild(0);
					Destroy( child.gameObject );
				}
				
				Transform prizeImage = Prizes.GetPrizeImagesSmallResource<Transform>( prizeID + i );
				Transform instantied = Instantiate( prizeImage ) as Transform;
				instantied.parent = SeriesPrizeLocators[i];
				instantied.localPosition = Vector3.zero;
			}

			// A series count that is not in BUNDLE_COUNTS gives a bundle price of 0.
			mPrizeBundlePrice = Prizes.GetPrize( prizeID ).GetBundlePrice( sSelectSeriesCount );
			SellPrice.Text = mPrizeBundlePrice.ToString();
		}
	}

	private void UpdateStatus() {
		// In the series layout nothing is written here, so SellPrice keeps the bundle price set by
		// SetPrizeInformation.
		if( PrizeLocator != null ) {
			SellCount.Text = mCurrentSellCount.ToString();
			SellPrice.Text = ( mCurrentSellCount * mPrizeSellPrice ).ToString();
		}
	}
	#endregion
}
