/*
 * Unlocks the achievement named by achiementName through Steamworks when entered or timed.
 */
using UnityEngine;

public class TriggerSteamAchievment : TriggerBase
{
	#region Methods

	public string achiementName;
	public override void EnterAction(GameObject sender)
	{
        base.EnterAction(sender);
		Steamworks.Instance.OpenAchievment(achiementName);
	}
	
	protected override void TimeActivated()
	{
        base.TimeActivated();
		
		// There is no once-only guard, so each timed call with a hero present repeats the unlock.
		if (AppRoot.Instance.MainHero != null)
		{
			EnterAction(null);
        }
	}
	#endregion
}
