/*
 * Serializable product record whose string ID serves as its map key.
 */
using UnityEngine;

[System.Serializable]
public class Product : EL_IDMapValue<string> {
	public string ID;
	public string Name;
	public int Count;
	public string Description;

	public string GetID() {
		return ID;
	}
}
