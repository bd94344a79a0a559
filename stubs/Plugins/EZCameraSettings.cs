// Stands in for EZCameraSettings of the EZ GUI package: one entry of UIManager.uiCameras.
using UnityEngine;

[System.Serializable]
public class EZCameraSettings
{
    public Camera camera;
}
