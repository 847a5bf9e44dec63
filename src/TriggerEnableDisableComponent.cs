/*
 * Flips the enabled flag of one assigned behaviour on each entry, and once on timed activation
 * through mTimerFired.
 */
using UnityEngine;

public class TriggerEnableDisableComponent : TriggerBase 
{

    public MonoBehaviour component;

    public override void EnterAction(GameObject sender)
    {
        base.EnterAction(sender);
        component.enabled = !component.enabled;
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
