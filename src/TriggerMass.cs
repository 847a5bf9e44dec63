/*
 * Swaps the hero's rigidbody mass to heroMass on entry and puts back the saved mass on exit.
 */
using UnityEngine;

public class TriggerMass : TriggerBase 
{
	#region Fields
	public float heroMass = 1f;
	private float mOldMass;
	#endregion
	
	#region Methods
	public override void EnterAction(GameObject sender)
	{
		base.EnterAction(sender);
		
		// Two entries without an exit save heroMass itself, so the exit would not restore the
		// earlier mass.
		mOldMass = AppRoot.Instance.MainHero.rigidbody.mass;
		AppRoot.Instance.MainHero.rigidbody.mass = heroMass;
	}
	
	public override void ExitAction(GameObject sender)
	{
		base.ExitAction(sender);

		AppRoot.Instance.MainHero.rigidbody.mass = mOldMass;
	}
	
	protected override void TimeActivated()
	{
		base.TimeActivated();
		// Timed activation applies the mass only once.
		if(!mTimerFired)
		{
			EnterAction(null);
			mTimerFired = true;
		}
	}
	#endregion
}
