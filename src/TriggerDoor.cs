/*
 * Toggles a linked lever when entered, and ignores further entries until more than TimeDelay
 * real-time seconds have passed since the last toggle.
 */
using UnityEngine;

public class TriggerDoor : TriggerBase
{
	#region Fields
	public LeverTrigger leverTrigger;
	public float TimeDelay = 3.0f;

	private float Now;
	/// <summary>
	/// Starts at 0, so the first pull also needs TimeDelay seconds since startup. Real time is not
	/// affected by the game's time scale.
	/// </summary>
	private float LastTimePull;
	#endregion
	
	#region Methods
	public override void EnterAction(GameObject sender)
	{
		base.EnterAction(sender);
		Now = Time.realtimeSinceStartup;
		print(Now + " " + LastTimePull);
		if (Now - LastTimePull > TimeDelay)
		{
			leverTrigger.Toggle();
			LastTimePull = Time.realtimeSinceStartup;
		}
	}
	
	protected override void TimeActivated()
	{
		base.TimeActivated();
		
		// mTimerFired limits timed activation to a single pull.
		if (!mTimerFired)
		{
			EnterAction(null);
			mTimerFired = true;
		}
	}
	#endregion
}
