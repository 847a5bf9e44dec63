/*
 * Shifts the hero's oxygenTime by oxygenCapacityDelta while inside, and on exit restores the value
 * saved at entry.
 */
using UnityEngine;

public class TriggerOxygenSpeed : TriggerBase 
{
    private float defaultOxygenCapacity;
    public float oxygenCapacityDelta;

    public override void EnterAction(GameObject sender)
    {
        base.EnterAction(sender);

        // Saving the value before the add lets ExitAction restore it. For example, 10 with a delta
        // of 5 becomes 15 inside and returns to 10 after exit.
        defaultOxygenCapacity = AppRoot.Instance.MainHero.OxygenLevel.oxygenTime;
        AppRoot.Instance.MainHero.OxygenLevel.oxygenTime += oxygenCapacityDelta;
        
    }

    public override void ExitAction(GameObject sender)
    {
        base.ExitAction(sender);
        
        AppRoot.Instance.MainHero.OxygenLevel.oxygenTime = defaultOxygenCapacity;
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
