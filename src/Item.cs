/// <summary>
/// One row of the item table; the ID is the key that Items.GetItem and UseItem look up.
/// </summary>
[System.Serializable]
public class Item : EL_IDMapValue<string>
{
	/// <summary>
	/// ID
	/// </summary>
	public string ID;

	/// <summary>
	/// アイテム効果名
	/// </summary>
	public string Name;

	/// <summary>
	/// 使用時の数値
	/// </summary>
	public int Count;

	/// <summary>
	/// 説明文
	/// </summary>
	public string Description;

	/// <summary>
	/// アイテム効果
	/// </summary>
	public ItemType	EffectType;

	/// <summary>
	/// アイテム分類タイプ
	/// </summary>
	public ItemTabType Type;

	/// <summary>
	/// キー取得
	/// </summary>
	public string GetID()
	{
		// Key used by EL_IDMap to index this item.
		return ID;
	}
}
