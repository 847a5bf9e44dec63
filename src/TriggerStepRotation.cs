/*
 * Alternates the StepRotator's direction on each entry. It requests a rotation of angle, then of
 * -angle, flipping mCurrentState after each request.
 */
using UnityEngine;

public class TriggerStepRotation : TriggerBase
{
	public enum EState
	{
		NextRotateForward,
		NextRotateBackward
	}
	
    public StepRotator rotator;
	public EState mCurrentState;
    public float angle = 30.0f;
	
	public EState State
	{
		get 
		{ 
			return mCurrentState;
		}
		set
		{
			mCurrentState = value;
		}
	}

    public override void EnterAction(GameObject sender)
    {
        base.EnterAction(sender);
		
		if(mCurrentState == EState.NextRotateForward)
		{
			rotator.deltaAngle = angle;
			// The delta is set before the state, so the rotation requested here uses the new
			// angle.
			rotator.State = StepRotator.EState.Rotate;
			
			mCurrentState = EState.NextRotateBackward;
		}
		else if(mCurrentState == EState.NextRotateBackward)
		{
			rotator.deltaAngle = -angle;
			rotator.State = StepRotator.EState.Rotate;
			
			mCurrentState = EState.NextRotateForward;
		}
    }

    protected override void TimeActivated()
    {
        base.TimeActivated();
        // There is no once-only flag here, so each timed call takes the next alternating step.
        if (AppRoot.Instance.MainHero != null)
        {
            EnterAction(null);
        }
    }
}
