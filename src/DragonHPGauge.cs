/*
 * Starts the gauge at the shared dragon HP ratio; for example, 100 HP shows 0.5.
 */
using UnityEngine;

public class DragonHPGauge : ELEZ_Gauge
{
    protected override void Start()
    {
        base.Start();
        SetValue((float)DragonController.GetDragonHP() / DragonController.DRAGON_MAXHP);
    }
}
