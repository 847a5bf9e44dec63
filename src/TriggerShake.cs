/*
 * Shakes the main camera by offsetting its local position with two animation curves over time,
 * then puts it back.
 */
using UnityEngine;

public class TriggerShake : TriggerBase
{
	#region Properties
	public TriggerShake.EState State
	{
		get
		{
			return mCurrentState;
		}
		set
		{
			// The rest position is captured on entering Shake from Calm and restored on Calm; a
			// re-entry while shaking only restarts the timer.
			if(value == EState.Shake)
			{
				// A re-entry restarts the curves from zero.
				mShakeTimer = 0.0f;
				if(mCurrentState != EState.Shake)
				{
					mCameraInitialPosition = Camera.main.transform.localPosition;
				}
			}
			else if(value == EState.Calm)
			{
				Camera.main.transform.localPosition = mCameraInitialPosition;
			}
			
			mCurrentState = value;
		}
	}
	#endregion
	
	#region Fields
	public AnimationCurve xShakeDelta;
	public AnimationCurve yShakeDelta;
	private EState mCurrentState = EState.Calm;
	
	private float mShakeTimer;
	private Vector3 mCameraInitialPosition;
	#endregion
	
	#region Enums
	public enum EState
	{
		Shake,
		Calm,
	}
	#endregion
	
	#region Methods
	public override void EnterAction(GameObject sender)
	{
		base.EnterAction(sender);
		State = EState.Shake;
	}

	protected override void TimeActivated()
	{
		base.TimeActivated();
		
		// There is no once-only guard, so each timed call restarts the shake while a main hero
		// exists.
		if(AppRoot.Instance.MainHero != null)
		{
			EnterAction(null);
		}
	}
	
	protected override void GameUpdate()
	{
		base.GameUpdate();
		
		if(State == EState.Shake)
		{
			Camera.main.transform.localPosition = mCameraInitialPosition + 
				new Vector3(xShakeDelta.Evaluate(mShakeTimer), 0f, yShakeDelta.Evaluate(mShakeTimer));
		
			mShakeTimer += Time.deltaTime;
			// The duration comes only from the last key time of xShakeDelta. xShakeDelta needs at
			// least one key.
			if(mShakeTimer > xShakeDelta.keys[xShakeDelta.length - 1].time)
			{
				State = EState.Calm;
			}
		}
	}
	#endregion
}
