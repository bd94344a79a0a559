// Stands in for UIButton of the EZ GUI package (a tappable control). A press calls
// methodToInvoke on scriptWithMethodToInvoke's object, as the package does. With no touch screen,
// the host and the tests tap a button by its object name with UIButton.Tap.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public MonoBehaviour scriptWithMethodToInvoke;
    public string methodToInvoke = string.Empty;

    /// <summary>
    /// Live buttons (not prefab templates), in the order they woke.
    /// </summary>
    private static List<UIButton> sButtons = new List<UIButton>();

    /// <summary>
    /// Presses the first active UIButton named aName (or "parent/name", where names repeat) that
    /// faces the camera (not turned edge-on), as a tap on it would; false when there is none.
    /// </summary>
    public static bool Tap(string aName)
    {
        sButtons.RemoveAll(aButton => aButton == null);
        foreach (UIButton aButton in sButtons)
        {
            if ((aButton.name == aName || aButton.transform.parent?.name + "/" + aButton.name == aName) && aButton.gameObject.active && Mathf.Abs((aButton.transform.rotation * Vector3.forward).z) > 0.01f)
            {
                aButton.Press();
                return true;
            }
        }
        return false;
    }

    private void Awake()
    {
        sButtons.Add(this);
    }

    private void OnDestroy()
    {
        sButtons.Remove(this);
    }

    private void Press()
    {
        if (scriptWithMethodToInvoke == null || string.IsNullOrEmpty(methodToInvoke))
        {
            return;
        }
        scriptWithMethodToInvoke.gameObject.SendMessage(methodToInvoke, SendMessageOptions.DontRequireReceiver);
    }
}
