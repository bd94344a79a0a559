using System.Collections.Generic;

/// <summary>
/// ＩＤをキーとするテーブル
/// Built once from the rows, keyed by each row's GetID(). A row whose ID is the empty ID (or null)
/// is not entered; with a repeated ID the later row wins.
/// </summary>
public class EL_IDMap<K, V>
	where V : EL_IDMapValue<K>
{
	/// <summary>ＩＤ別の値</summary>
	private Dictionary<K, V> mMap = new Dictionary<K, V>();

	/// <param name="iValues">値の配列</param>
	/// <param name="iEmptyID">空（未設定）を表すＩＤ</param>
	public EL_IDMap( V[] iValues, K iEmptyID = default( K ) )
	{
		foreach( V aValue in iValues )
		{
			K aID = aValue.GetID();
			if( aID == null || EqualityComparer<K>.Default.Equals( aID, iEmptyID ) )
			{
				continue;
			}
			mMap[ aID ] = aValue;
		}
	}

	public bool ContainsKey( K iID )
	{
		return mMap.ContainsKey( iID );
	}

	public V this[ K iID ]
	{
		get
		{
			return mMap[ iID ];
		}
	}
}
