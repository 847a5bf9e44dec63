/*
 * Sets the hero's speed to speedMagnitude and keeps the current direction.
 */
using UnityEngine;

public class TriggerSpeedMagnitude : TriggerBase 
{
	#region Fields
	public float speedMagnitude;
	#endregion
	
	#region Methods
	public override void EnterAction(GameObject sender)
	{
		base.EnterAction(sender);
		
		Vector3 speedVector = AppRoot.Instance.MainHero.rigidbody.velocity;
		// A zero velocity normalizes to zero, so a hero at rest stays at rest.
		Vector3 normalizedSpeedVector = speedVector.normalized;
		AppRoot.Instance.MainHero.rigidbody.velocity = normalizedSpeedVector * speedMagnitude;
	}
	
	protected override void TimeActivated()
	{
		base.TimeActivated();
		// Timed activation applies this once.
		if(!mTimerFired)
		{
			EnterAction(null);
			mTimerFired = true;
		}
	}
	#endregion
}
