/*
 * Serializable prize record with its prices and unlock state, plus an owned count and a new flag
 * changed at runtime.
 */
using UnityEngine;

[System.Serializable]
public class Prize : EL_IDMapValue<int> {
	private const int MAX = 999;
	
	public int ID;
	public int SeriesID;
	public string Name;
	public string Description;
	public int SellingPrice;
	public int BundlePrice_First;
	public int BundlePrice_Second;
	public int BundlePrice_Third;
	public bool Unlock;

	private int HaveCount;
	private bool mIsNew;

	#region Public Methods.
	public int GetID() {
		return ID;
	}

	public bool IsHave() {
		return 0 < HaveCount;
	}
	
	public bool IsUnlock() {
		return Unlock;
	}

	public int GetCount() {
		return HaveCount;
	}

	public int GetSellingPrice() {
		return SellingPrice;
	}

	public void SetUnlock( bool iEnable ) {
		Unlock = iEnable;
	}

	public void SetCount( int iCount ) {
		HaveCount = iCount;
	}

	public void AddCount( int iAdd ) {
		// The owned count stays within 0 to 999 here, while SetCount stores any value unchecked.
		HaveCount = Mathf.Clamp( HaveCount + iAdd, 0, MAX );
	}
	
	public int GetBundlePrice( int iCount ) {
		// Exact match against BUNDLE_COUNTS, which holds 3, 5 and 10: a count of 5 returns
		// BundlePrice_Second and 4 returns 0.
		if( iCount == Prizes.BUNDLE_COUNTS[0] ) return BundlePrice_First;
		else if( iCount == Prizes.BUNDLE_COUNTS[1] ) return BundlePrice_Second;
		else if( iCount == Prizes.BUNDLE_COUNTS[2] ) return BundlePrice_Third;
		
		return 0;
	}

	public void SetNew( bool iIsNew ) {
		mIsNew = iIsNew;
	}
	
	public bool IsNew() {
		return mIsNew;
	}
	#endregion
}
