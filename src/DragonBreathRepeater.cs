/*
 * Makes a dragon breathe fire on a repeating timer. StartFirstAction schedules the first breath,
 * and each ExecuteDragonBreath call schedules the next one after IntervalTime on every path. The
 * loop therefore keeps going even when a breath is skipped, whether because the shared static
 * versus flag is set or because the model or its breath clip is not present yet.
 */
using UnityEngine;

public class DragonBreathRepeater : MonoBehaviour
{
    private static bool sIsVerseusDragon = false;

    public Transform DragonLocator   = null;
    public Transform DragonFireLocator = null;
    public Transform DragonFireResource = null;
    public float FirstDelayTime = 10f;
    public float IntervalTime = 10f;

    private Animation mDragonAnimation = null;

    public void StartFirstAction()
    {
        // Each call starts another chain, because Invoke does not cancel earlier ones.
        Invoke("ExecuteDragonBreath", FirstDelayTime);
    }

    private void ExecuteDragonBreath()
    {
        if (sIsVerseusDragon)
        {
            Invoke("ExecuteDragonBreath", IntervalTime);
            return;
        }

        if (mDragonAnimation == null)
        {
            mDragonAnimation = DragonLocator.GetComponentInChildren<Animation>();
            if (mDragonAnimation == null)
            {
                Invoke("ExecuteDragonBreath", IntervalTime);
                return;
            }
        }

        if (mDragonAnimation.GetClip("breathfire001") == null)
        {
            Invoke("ExecuteDragonBreath", IntervalTime);
            return;
        }

        mDragonAnimation.CrossFade("breathfire001", 0.5f);
        Invoke("ChangeDragonAnimation", 3.0f);

        // The fire effect takes the fire locator's position and rotation exactly and removes
        // itself after 5.5 s.
        Transform tFireObject = (Transform)Instantiate(DragonFireResource);
        tFireObject.parent = DragonFireLocator;
        tFireObject.localPosition = Vector3.zero;
        tFireObject.localRotation = Quaternion.identity;
        tFireObject.localScale = Vector3.one;

        Destroy(tFireObject.gameObject, 5.5f);

        Invoke("ExecuteDragonBreath", IntervalTime);
    }

    private void ChangeDragonAnimation()
    {
        if (mDragonAnimation == null) { return; }
        mDragonAnimation.CrossFade("idling000", 1.0f);
    }

    public static void SetVerseusDragon(bool iVerseus)
    {
        sIsVerseusDragon = iVerseus;
    }
}
