/*
 * Kills the main hero on entry. It does the same on timed activation while a main hero exists,
 * passing a null sender.
 */
using UnityEngine;

public class TriggerDie : TriggerBase 
{

    public override void EnterAction(GameObject sender)
    {
        base.EnterAction(sender);
        AppRoot.Instance.MainHero.Die();
    }

    protected override void TimeActivated()
    {
        base.TimeActivated();
        if (AppRoot.Instance.MainHero != null)
        {
            EnterAction(null);
        }
    }
}
