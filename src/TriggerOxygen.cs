/*
 * Subtracts oxygenValue from the main hero's oxygen level on each entry, and once on timed
 * activation.
 */
using UnityEngine;

public class TriggerOxygen : TriggerBase 
{
    public float oxygenValue;

    public override void EnterAction(GameObject sender)
    {
        base.EnterAction(sender);
        AppRoot.Instance.MainHero.OxygenLevel.Value -= oxygenValue;
    }

    protected override void TimeActivated()
    {
        base.TimeActivated();
        if (!mTimerFired)
        {
            EnterAction(null);
            mTimerFired = true;
        }
    }
}
