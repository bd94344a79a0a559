using UnityEngine;

/// <summary>
/// リソースへのリンク
/// Create instantiates the linked resource as a child of this object, keeping the resource's
/// local position, rotation and scale.
/// </summary>
public class EL_ObjectLinker : MonoBehaviour
{
	/// <summary>リンクしているリソース</summary>
	public Transform Resource;

	/// <summary>生成（自分の子にする）</summary>
	public Transform Create()
	{
		Transform aInstance = Instantiate( Resource ) as Transform;
		aInstance.parent = transform;
		aInstance.localPosition = Resource.localPosition;
		aInstance.localRotation = Resource.localRotation;
		aInstance.localScale = Resource.localScale;

		return aInstance;
	}
}
