/*
 * Keeps the hero's current speed and replaces the direction with speedVector.
 */
using UnityEngine;

public class TriggerSpeedVector : TriggerBase 
{
	#region Fields
	public Vector3 speedVector;
	#endregion
	
	#region Methods
	public override void EnterAction(GameObject sender)
	{
		base.EnterAction(sender);
		Vector3 absoluteSpeedVector = AppRoot.Instance.MainHero.rigidbody.velocity;
		float absoluteSpeed = absoluteSpeedVector.magnitude;
		// speedVector is not normalized. Speed 5 with (0, 2, 0) gives (0, 10, 0), and a hero at
		// rest stays at rest.
		AppRoot.Instance.MainHero.rigidbody.velocity = absoluteSpeed * speedVector;
	}
	
	protected override void TimeActivated()
	{
		base.TimeActivated();
		if(!mTimerFired)
		{
			// Timed activation applies this once.
			EnterAction(null);
			mTimerFired = true;
		}
	}
	#endregion
}
