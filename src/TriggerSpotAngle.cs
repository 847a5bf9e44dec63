/*
 * Widens or narrows the robot's spotlight by deltaRange while the hero is inside. Entry and exit
 * each set a target relative to the angle captured in Start. GameUpdate applies the target in
 * ParameterChanging and then returns to Idle.
 */
using UnityEngine;

public class TriggerSpotAngle : TriggerBase 
{
	public enum EState
	{
		ParameterChanging,
		Idle,
		ParameterChangingBack
	}
	
	public EState mCurrenState = EState.Idle;
	public float deltaRange;
	
	float mDefaultAngle;
	float mTargetAngle;

	protected override void Start ()
	{
		base.Start ();
		// The angle is captured once, so targets never compound. For example, a default of 30 and
		// a deltaRange of 10 give 40 on entry and 30 on exit.
		mDefaultAngle = AppRoot.Instance.HeroRobot.DirectedLight.spotAngle;
	}
	
	public override void EnterAction(GameObject sender)
	{
		base.EnterAction(sender);
		
		State = EState.ParameterChanging;
		
		mTargetAngle = mDefaultAngle + deltaRange;
	}
	
	public override void ExitAction(GameObject sender)
	{
		base.ExitAction(sender);
		
		State = EState.ParameterChanging;
		
		mTargetAngle = mDefaultAngle;
	}
	
	public EState State
	{
		get { return mCurrenState; }
		set { 
			mCurrenState = value; 
		}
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

	protected override void GameUpdate ()
	{
		base.GameUpdate ();
		if(State == EState.ParameterChanging)
		{
			// While no main hero exists, the state stays ParameterChanging and the angle is
			// applied on the first update after one appears.
			if(AppRoot.Instance.MainHero != null)
			{
			    AppRoot.Instance.HeroRobot.DirectedLight.spotAngle = mTargetAngle;
				if(AppRoot.Instance.HeroRobot.DirectedLight.spotAngle == mTargetAngle)
				{
					State = EState.Idle;
				}
			}
		}
	}
}
