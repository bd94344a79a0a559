/*
 * Awake publishes the inspector's gauge and timer objects as statics so the static
 * SetDragonChapterUI can toggle them; that Awake must have run first.
 */
using UnityEngine;

public class DragonChapterManager : MonoBehaviour
{
    public GameObject DragonHPGauge = null;
    public GameObject DragonLastTime = null;

    private static GameObject sDragonHPGauge = null;
    private static GameObject sDragonLastTime = null;

    private void Awake()
    {
        sDragonHPGauge = DragonHPGauge;
        sDragonLastTime = DragonLastTime;
    }

    public static void SetDragonChapterUI(bool iEnable)
    {
        // The hidden gauge is turned 90° on X, edge-on, rather than deactivated.
        sDragonHPGauge.transform.localRotation = iEnable ? Quaternion.identity : Quaternion.Euler(90f, 0f, 0f);
        sDragonLastTime.SetActiveRecursively(iEnable);
    }
}
