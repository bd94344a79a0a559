/*
 * Fills one shelf panel for a prize series: the series number and name, each prize's count and
 * image, "new" and "complete" badges, and bundle buttons and prices taken from the first prize of
 * the series. Setup can be called again for another series; prize images are rebuilt each time,
 * but badges are added only to empty locators. Update plays the badge animations by setting each
 * state's time from wall-clock seconds since the badge was created.
 */
using UnityEngine;
using System;


/// <summary>
/// 商品ボックスのコントローラ
/// </summary>
public class ShelfController : MonoBehaviour
{
	//-------------------------------------------------------------------------
	// 定数/メンバ変数
	private const string KEY_COUNT_PREFIX = "PrizeCountPrefix";


	// inspectorでセットするもの
	public SpriteText		SeriesID;
	public SpriteText		SeriesName;
	public SpriteText[]		BundleCounts;
	public SpriteText[]		BundlePrices;
	public UI_SwitchObject[]	BundleButtons;
	public SpriteText[] 	PrizeCounts;
	public Transform[] 		PrizeLocator;
	public Transform[]		NewLocators;
	public Transform		CompleteLocator;


	/// <summary>
	/// Series last passed to Setup, returned by GetSeriesID.
	/// </summary>
	private int	mSeriesID;

	private Animation   mCompleteAnimation;
	/// <summary>
	/// Index i matches NewLocators[i]; a null entry means that slot has no badge animation to
	/// drive.
	/// </summary>
	private Animation[] mNewAnimations;

	private DateTime mStartTimeComplete;
	private DateTime[] mStartTimes;


	//-------------------------------------------------------------------------
	// 外部I/F
	//-------------------------------------------------------------------------
    /// <summary>
    /// セットアップ
    /// </summary>
	public void Setup(int iSeriesID)
	{
		if (mNewAnimations == null)
		{
			// Allocated only on the first Setup and reused afterwards, so later setups keep
			// earlier badges' animations and start times.
			mNewAnimations = new Animation[NewLocators.Length];
		}

		if (mStartTimes == null)
		{
			mStartTimes = new DateTime[NewLocators.Length];
		}

		mSeriesID = iSeriesID;
		// There must be at least PrizeCounts.Length prizes, since the loop below indexes this
		// array by slot; the name and bundle prices come from element 0.
		Prize[] aPrizes = Prizes.GetPrizesBySeriesID(mSeriesID);

		// テキスト設定
		SeriesID.Text = string.Format("No.{0}", mSeriesID);
		SeriesName.Text = string.Format(aPrizes[0].Name);
		
		// Starting at 100 caps the minimum: counts of 3, 7 and 2 give 2, but if every count is 100
		// or more it stays 100.
		int aMinCount = 100;
		bool isAllUnlock = true;

		for (int i = 0 ; i < PrizeCounts.Length ; i++)
		{
			int aCount = aPrizes[i].GetCount();

			if (aCount < aMinCount)
			{
				aMinCount = aCount;
			}

			// カウントテキスト
			PrizeCounts[i].Text = string.Format(GameStrings.GetString(KEY_COUNT_PREFIX), aCount);

			// 前のテクスチャを削除しておく
			foreach (Transform aTransform in PrizeLocator[i])
			{
				// Destroy is deferred to the end of the frame, so removing children here does not
				// disturb this foreach over them.
				Destroy(aTransform.gameObject);
			}

			if (aPrizes[i].IsUnlock()==false)
			{
				isAllUnlock = false;
			}
			else
			{
				// 景品テクスチャ設定
				Transform aResource  = Prizes.GetPrizeImagesSmallResource<Transform>(aPrizes[i].GetID());
				Transform aInstance = (Transform)UnityEngine.Object.Instantiate(aResource);

				aInstance.parent = PrizeLocator[i];
				aInstance.localPosition = Vector3.zero;
				aInstance.localRotation = Quaternion.identity;
				aInstance.localScale = Vector3.one;

				// 今は景品ボタンもつけておく
				aInstance.gameObject.AddComponent<ELEZ_Button>();

				// 新アイコンの貼り付け
				if (NewLocators[i].childCount==0)
				{
					if (aPrizes[i].IsNew())
					{
						Transform aNewUI = UI_Manager.CreateUI<Transform>("UI_New");

						aNewUI.parent = NewLocators[i];
						aNewUI.localPosition = Vector3.zero;
						aNewUI.localRotation = Quaternion.identity;
						aNewUI.localScale = Vector3.one;

						mNewAnimations[i] = aNewUI.GetComponent<Animation>();
						mStartTimes[i] = DateTime.Now;
					}

					// The new flag is cleared whenever the badge locator is empty, whether or not
					// a badge was made, so a new prize gets its badge only on the first Setup that
					// finds the locator empty.
					aPrizes[i].SetNew(false);
				}
			}
		}
		
		for (int i = 0; i < BundleCounts.Length; i++)
		{
			BundleCounts[i].Text = string.Format(GameStrings.GetString(KEY_COUNT_PREFIX), Prizes.BUNDLE_COUNTS[i]);
			// A bundle button is on when its bundle size is at most the smallest prize count; with
			// a minimum of 2, a bundle of 3 is off.
			BundleButtons[i].SetState((Prizes.BUNDLE_COUNTS[i] <= aMinCount));
		}

		// Exactly three price labels are filled, so BundlePrices needs at least three entries.
		BundlePrices[0].Text = aPrizes[0].BundlePrice_First.ToString();
		BundlePrices[1].Text = aPrizes[0].BundlePrice_Second.ToString();
		BundlePrices[2].Text = aPrizes[0].BundlePrice_Third.ToString();

		if (isAllUnlock)
		{
			// Only one complete badge is created, however many times Setup finds a fully unlocked
			// series.
			if (CompleteLocator.GetChildCount()==0)
			{
				Transform aUI = UI_Manager.CreateUI<Transform>("UI_Complete");

				aUI.parent = CompleteLocator;
				aUI.localPosition = Vector3.zero;
				aUI.localRotation = Quaternion.identity;
				aUI.localScale = Vector3.one;
		
				mCompleteAnimation = aUI.GetComponent<Animation>();
				mStartTimeComplete = DateTime.Now;
			}
		}
	}


	//-------------------------------------------------------------------------
	// 毎フレーム処理
	//-------------------------------------------------------------------------
	private void Update()
	{
		for(int i = 0; i < mNewAnimations.Length; i++)
		{
			if (mNewAnimations[i]!=null)
			{
				// Real time since the badge was created: 1.5 seconds after creation, every state
				// of that animation is set to time 1.5.
				var aDelta = (DateTime.Now - mStartTimes[i]).TotalSeconds;
				var aTime  = (float)aDelta;

				foreach (AnimationState state in mNewAnimations[i])
				{
					state.time = aTime;
				}
			}
		}
		
		if (mCompleteAnimation!=null)
		{
			var aDelta = (DateTime.Now - mStartTimeComplete).TotalSeconds;
			var aTime  = (float)aDelta;

			foreach (AnimationState state in mCompleteAnimation)
			{
				state.time = aTime;
			}
		}
	}


	//-------------------------------------------------------------------------
	// getter/setter
	//-------------------------------------------------------------------------
	public int GetSeriesID()
	{
		return mSeriesID;
	}
}
