// Stands in for UIManager of the EZ GUI package (the scene's UI input manager). Only its instance
// and its list of UI cameras are used.
using UnityEngine;

public class UIManager : MonoBehaviour
{
    public EZCameraSettings[] uiCameras;

    private static UIManager sInstance = null;

    public static UIManager instance
    {
        get { return sInstance; }
    }

    private void Awake()
    {
        sInstance = this;
    }

    private void OnDestroy()
    {
        if (sInstance == this)
        {
            sInstance = null;
        }
    }
}
