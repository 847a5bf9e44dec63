/*
 * Marks the main hero as hidden on entry and unhidden on exit. Timed activation applies the hide
 * once, through mTimerFired.
 */
using UnityEngine;

public class TriggerHide : TriggerBase 
{

	public override void EnterAction(GameObject sender)
	{
		base.EnterAction(sender);
		AppRoot.Instance.MainHero.HeroControllerComponent.HideState = EHideState.Hided;
	}
	
	public override void ExitAction(GameObject sender)
	{
		base.ExitAction(sender);
		AppRoot.Instance.MainHero.HeroControllerComponent.HideState = EHideState.Unhided;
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
