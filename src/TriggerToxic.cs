/*
 * Poisons the hero and spawns toxicEffect at the trigger's position when entered or timed.
 */
using UnityEngine;

public class TriggerToxic : TriggerBase
{
	#region Fields
	public GameObject toxicEffect;
	#endregion

	#region Methods
	public override void EnterAction(GameObject sender)
	{
		base.EnterAction(sender);
		AppRoot.Instance.MainHero.HeroControllerComponent.HealthState = HeroController.EHealthState.EnteringPoisoned;
		Instantiate(toxicEffect, transform.position, Quaternion.identity);
	}
	
	protected override void TimeActivated()
	{
        base.TimeActivated();
		
		// There is no once-only guard, so each timed call with a hero present poisons the hero and
		// spawns another effect.
		if (AppRoot.Instance.MainHero != null)
		{
			EnterAction(null);
        }
	}
	#endregion
}
