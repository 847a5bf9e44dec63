/*
 * Implements an electric creature that wakes when the main hero or the hero robot comes within
 * detectDistance. It turns to face its target and shocks the hero on trigger contact. GameUpdate
 * moves it from Disabled to Enabling, then Enabled, then Disabling and back to Disabled. The
 * Enabling and Disabling steps end only when layer 0 of the Animator reaches the matching state
 * name. Fear puts it into Overloaded for overloadTime seconds. The State setter writes the
 * Animator's "State" integer, so assigning State is what plays each animation. Subclasses override
 * HeroTriggerEnter to change what a touch does.
 */
using UnityEngine;

public class Electric :  BaseBehaviour , ICreature {


	public enum EState
	{
		Disabled,
		Enabling,
		Enabled,
		Disabling,
		Overloaded,
		Dead
	}

    public GameObject shockEffect;
	public EState mCurrentState;
	protected Animator mAnimator;

	public float detectDistance = 3f;
	public float overloadTime = 10f;
	/// <summary>
	/// Reset to zero by the State setter whenever Overloaded is entered.
	/// </summary>
	private float mOverloadTimer;
	
	private GameObject mTargetGo;
	/// <summary>
	/// Explosions deal explosionPower as damage, so the default 10000 exceeds this in a single hit.
	/// </summary>
	private float health = 100;
	public GameObject stunning;
	public GameObject damaged;
	
	protected override void Start ()
	{
		base.Start ();
		mAnimator = (Animator)FindComponentInTree(typeof(Animator), "Graphics");
		if (mAnimator == null) {
			Debug.LogWarning("Can't find animator " + gameObject);
		}
	}
	
	protected override void GameUpdate ()
	{
		base.GameUpdate ();
		
		if(State == EState.Disabled)
		{
			if(Vector3.Distance(AppRoot.Instance.MainHero.position, transform.position) < detectDistance)
			{
				State = EState.Enabling;
				
				mTargetGo = AppRoot.Instance.MainHero.gameObject;
			}
			
			// Checked after the hero, so when both are in range the robot becomes the target.
			if(AppRoot.Instance.HeroRobot.gameObject != null){
				if(Vector3.Distance(AppRoot.Instance.HeroRobot.position, transform.position) < detectDistance)
				{
					State = EState.Enabling;
					
					mTargetGo = AppRoot.Instance.HeroRobot.gameObject;
				}	
			}
		}
		else if (State == EState.Enabling)
		{
			// Look towards the target
			Vector3 rayVector = (mTargetGo.transform.position - transform.position).normalized;
			// Turns only around the vertical axis: the y Euler angle is taken from a rotation
			// facing down with the target direction as up. A blend factor of 10 times frame time,
			// about 0.17 at 60 frames per second, covers roughly a sixth of the remaining angle
			// each frame.
			transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0f, Quaternion.LookRotation(Vector3.down, rayVector).eulerAngles.y, 0f), 10f*Time.deltaTime);	
			
			if(mAnimator.GetCurrentAnimatorStateInfo(0).IsName("Enabled"))
			{
				State = EState.Enabled;
			}
		}
		else if (State == EState.Enabled)
		{
			// Look towards the target
			Vector3 rayVector = (mTargetGo.transform.position - transform.position).normalized;
			transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0f, Quaternion.LookRotation(Vector3.down, rayVector).eulerAngles.y, 0f), 10f*Time.deltaTime);
			
			// Leaving Enabled depends on distance from the stored target only, even if another
			// character is nearer.
			if(Vector3.Distance(mTargetGo.transform.position, transform.position) > detectDistance)
			{
				State = EState.Disabling;
			}
		}
		else if (State == EState.Disabling)
		{
			if(mAnimator.GetCurrentAnimatorStateInfo(0).IsName("Disabled"))
			{
				State = EState.Disabled;
			}
		}
		else if (State == EState.Overloaded)
		{
			 mOverloadTimer += Time.deltaTime;
			
			// Overload returns to Enabled rather than Disabled, so the creature resumes tracking
			// its previous target. It then moves to Disabling if that target is out of range.
			if(mOverloadTimer > overloadTime)
			{
				State = EState.Enabled;
			}
		}
	}
	
	/// <summary>
	/// Enter for hero
	/// </summary>
	protected virtual void HeroTriggerEnter()
	{
        // The shock applies only while the hero is Normal or already EnteringPoisoned. It sets
        // EnteringPoisoned, plays Animator state 2 and spawns the shock effect. It also attaches a
        // "Stunning" object at the hero's local origin.
        if (AppRoot.Instance.MainHero.HeroControllerComponent.HealthState == HeroController.EHealthState.Normal || AppRoot.Instance.MainHero.HeroControllerComponent.HealthState == HeroController.EHealthState.EnteringPoisoned)
        {
            AppRoot.Instance.MainHero.HeroControllerComponent.HealthState = HeroController.EHealthState.EnteringPoisoned;
            mAnimator.SetInteger("State", 2);
            Instantiate(shockEffect, transform.position, Quaternion.identity);
            GameObject stunningGo = Instantiate(stunning) as GameObject;
            stunningGo.transform.parent = AppRoot.Instance.MainHero.transform;
            stunningGo.transform.localPosition = Vector3.zero;
            stunningGo.name = "Stunning";
        }
    }
	
	/// <summary>
	/// Enter for robot
	/// </summary>
	protected virtual void RobotTriggerEnter()
	{
		
	}
	
	void OnTriggerEnter(Collider collider)
	{
		// Touches count only while Enabling or Enabled, and colliders are matched by the exact
		// names "Hero" and "Robot".
		if(State == EState.Enabled || State == EState.Enabling)
		{
			if(collider.name == "Hero")
			{ 
				HeroTriggerEnter();
			}
			else if(collider.name == "Robot")
			{
				RobotTriggerEnter();
			}
		}
	}

	void OnTriggerExit(Collider collider)
	{
		if(collider.name == "Hero")
		{
		}
	}

	#region ICreature implementation
	public void Die ()
	{
        // Reports the kill to Steamworks and marks the creature Dead without destroying the
        // object.
        Steamworks.Instance.KillBot();

		State = EState.Dead;
		
	}

	public void Damage (float damageValue)
	{
		health -= damageValue;
		// The Dead check keeps repeated hits from calling Die twice. For example, 100 health hit
		// by 10000 drops to -9900, and Die runs once.
		if (health <= 0 && State != EState.Dead)
			Die ();
		
	}

    public void Fear()
    {
		// Only an awake creature can be overloaded; Animator state 3 plays the overload.
		if (State == EState.Enabled || State == EState.Enabling)
		{
			State = EState.Overloaded;
            Instantiate(damaged, transform.position, Quaternion.identity);
            mAnimator.SetInteger("State", 3);
		}
    }
	#endregion
	
	public EState State 
	{
		get {return mCurrentState;}
		set 
		{
			// Enabling and Enabled set the Animator to 1, while Disabling and Dead set it to 0.
			// Disabled leaves the Animator unchanged. Dead also makes the body non-kinematic so
			// physics moves it from then on.
			if(value == EState.Enabling)
			{
				mAnimator.SetInteger("State", 1);
			}
			else if(value == EState.Enabled)
			{
				mAnimator.SetInteger("State", 1);
			}
			else if(value == EState.Disabling)
			{
				mAnimator.SetInteger("State", 0);
			}
			else if (value == EState.Overloaded)
			{
				mOverloadTimer = 0;				
			}
			else if (value == EState.Dead)
			{
				rigidbody.isKinematic = false;
				mAnimator.SetInteger("State", 0);
			}
			
			mCurrentState = value;
		}
	}
}
