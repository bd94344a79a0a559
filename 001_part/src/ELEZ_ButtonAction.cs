using UnityEngine;

/// <summary>
/// Base of the button components. A press goes to the nearest ELEZ_Menu above the object (the
/// object itself included) as OnButtonPressed(this), only while that menu is booted and enabled.
/// The menu is looked up at the press, so a button may be moved under its menu after creation.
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

    internal virtual void Press(ELEZ_ButtonAction iCaller)
    {
        for(Transform aTransform = transform; aTransform != null; aTransform = aTransform.parent)
        {
            ELEZ_Menu aMenu = aTransform.GetComponent<ELEZ_Menu>();
            if(aMenu == null)
            {
                continue;
            }

            if(aMenu.IsBoot() && aMenu.IsEnable())
            {
                aMenu.OnButtonPressed(this);
            }
            return;
        }
    }
}
