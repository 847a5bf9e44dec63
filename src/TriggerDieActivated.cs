/*
 * A hazard that kills the hero on contact unless it is Activated. A Skyrocket clone touching it
 * activates it for activeTime seconds, counted in GameUpdate, after which it returns to Disabled.
 * Trigger and collision entries follow the same rules.
 */
using UnityEngine;

public class TriggerDieActivated : TriggerBase 
{

	public enum EState
	{
		Activated,
		Disabled
	}
	
	public EState mCurrentState = EState.Disabled;
	float mActiveTimer = 0.0f;
	public float activeTime = 10.0f;
	
	public EState State
	{
		set 
		{
			if(value == EState.Activated)
			{
				// Reactivating restarts the countdown, so each new rocket hit grants a full
				// activeTime again.
				mActiveTimer = 0.0f;
			}
			
			mCurrentState = value;
		}
		get 
		{
			return mCurrentState;
		}
	}
	
	public override void TriggerPointEnter (GameObject sender, Collider other)
	{
	    if(other.name == "Skyrocket(Clone)")
	    {
			 State = EState.Activated;
	    }
	    else if(other.name == "Hero" && AppRoot.Instance.MainHero != null && sender.name == gameObjectName && State != EState.Activated)
	    {
	        // Death requires the contact to come from the point named gameObjectName, so other
	        // points that share this handler do not kill.
	        AppRoot.Instance.MainHero.Die();
	    }
	}
	
	public override void TriggerPointOnCollisionEnter (GameObject sender, Collision collision)
	{
	    // Only the first contact point's collider name is examined.
	    if(collision.contacts[0].otherCollider.name == "Skyrocket(Clone)")
	    {
			State = EState.Activated;
	    }
		else if(collision.contacts[0].otherCollider.name == "Hero" && AppRoot.Instance.MainHero != null && sender.name == gameObjectName && State != EState.Activated)
		{
			AppRoot.Instance.MainHero.Die();
		}
	}

    protected override void GameUpdate()
    {
	    base.GameUpdate ();
		if(State == EState.Activated)
		{
			mActiveTimer += Time.deltaTime;
			
			if(mActiveTimer > activeTime)
			{
				State = EState.Disabled;
			}
		}
    }
	
}
