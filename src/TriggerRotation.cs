/*
 * Sets the linked LoopRotator's rotationSpeed to speed on entry. It does the same on every timed
 * activation while a main hero exists.
 */
using UnityEngine;

public class TriggerRotation : TriggerBase 
{
    public LoopRotator rotator;
    public float speed = 30.0f;
    
	public override void EnterAction (GameObject sender)
	{
		base.EnterAction (sender);
		rotator.rotationSpeed = speed;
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
