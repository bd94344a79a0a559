using UnityEngine;

/// <summary>
/// ボタン基底
/// A press goes to the nearest ELEZ_Menu above the object (the object itself included) as
/// OnButtonPressed(this), only while that menu is enabled. The menu is looked up at the press, so a
/// button may be moved under its menu after it was made.
/// </summary>
public class ELEZ_ButtonAction : MonoBehaviour
{
	public virtual void Setup()
	{
	}

	protected virtual void Awake()
	{
		Setup();
	}

	/// <summary>押された時（iCaller: 押されたボタン）</summary>
	internal virtual void Press( ELEZ_ButtonAction iCaller )
	{
		for( Transform aTransform = transform; aTransform != null; aTransform = aTransform.parent )
		{
			ELEZ_Menu aMenu = aTransform.GetComponent<ELEZ_Menu>();
			if( aMenu == null )
			{
				continue;
			}

			if( aMenu.IsEnable() )
			{
				aMenu.OnButtonPressed( this );
			}
			return;
		}
	}
}
