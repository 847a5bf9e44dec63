/*
 * Implements a launched harpoon whose LineRenderer rope is redrawn from the hero robot to the
 * arrow every frame and physics step. On a collision while Launched, it spawns an impact effect
 * chosen by the hit object's parent name. It then breaks a chain node, attaches to a loose
 * rigidbody, or removes itself. Leave returns the robot to the Sweem state and destroys the arrow.
 * The attach path instead schedules the robot controller's PullObject after
 * Constants.RobotHarpoonDelay and exposes the hit object through AttachedObject.
 */
using UnityEngine;

public class GarpoonArrow : BaseBehaviour
{
	public enum EState
	{
		Launched,
		PullObject,
		Dead
	}
	
	public EState mCurrentState;
	public GameObject sludgePrefab;
	public float pushForce = 150000f;
	public float throwAwayDistance = 2f;
	public float throwAwayOxygenBaloonDistance = 0.5f;

	private GameObject mAttachedObject;
	private LineRenderer mRope;
	
	public GameObject impactChain, impactFish, impactMetal, impactWood, impactStone;
	
	protected override void Start()
	{		
		base.Start();
		
		// The rope renderer is looked up under the name "Rope"; UpdateRope depends on it being
		// found.
		mRope = (LineRenderer) FindComponentInTree(typeof(LineRenderer), "Rope");
	}
	
	protected override void GameUpdate()
	{
		base.GameUpdate();

		UpdateRope();
	}
	
	
	void FixedUpdate () 
	{
		UpdateRope();
	}
	
	private void UpdateRope()
	{
        mRope.SetPosition(0, AppRoot.Instance.HeroRobot.position);
        mRope.SetPosition(1, transform.position);
	}
	
	void OnCollisionEnter(Collision collision)
	{
		// Only a flying arrow reacts to hits; an attached arrow has its collider turned off.
		if(State == EState.Launched)
		{
			ContactPoint contactPoint = collision.contacts[0];
			
			// These material checks are separate from the branch below, so an effect can play
			// before the arrow also breaks, attaches or leaves. Stone also leaves sludge.
			if(contactPoint.otherCollider.transform.parent != null)
			{
				if(contactPoint.otherCollider.transform.parent.name == "Metall")
				{
                   Instantiate(impactMetal, contactPoint.point, Quaternion.identity); 
				}
                if (contactPoint.otherCollider.transform.parent.name == "Wood")
				{
                    Instantiate(impactWood, contactPoint.point, Quaternion.identity); 
				}
                if (contactPoint.otherCollider.transform.parent.name == "Stone")
				{
                    Instantiate(impactStone, contactPoint.point, Quaternion.identity); 
                    Instantiate(sludgePrefab, contactPoint.point, Quaternion.identity); 
				}                
			}
			
			// Order matters here. Any name containing "dron" in any letter case, such as
			// "Drone_01", is handled before the case-sensitive "Node" check.
			if((contactPoint.otherCollider.name.ToLower()).Contains("dron"))
			{
                Instantiate(impactMetal, contactPoint.point, Quaternion.identity); 
				
				Leave ();
			}			
			else if((contactPoint.otherCollider.name).Contains("Node"))
			{
				
				ConfigurableJoint joint = (ConfigurableJoint) contactPoint.otherCollider.GetComponent(typeof(ConfigurableJoint));
				
				if(joint != null)
				{
					// A break force of 0 lets the physics engine break the joint under any load.
					joint.breakForce = 0;
				}
				
                Instantiate(impactChain, contactPoint.point, Quaternion.identity); 
				
				Leave();
			}			
			else if(contactPoint.otherCollider.name == "Electric")
			{
                Leave();
            }
            else if (contactPoint.otherCollider.name == "Mine")
            {
                Leave();
            }
            else if (contactPoint.otherCollider.name == "Bomb")
			{
				Leave();
			}
			else if(contactPoint.otherCollider.rigidbody != null )
			{
				// Reached only for a rigidbody whose name matched none of the earlier cases.
				State = EState.PullObject;

                AppRoot.Instance.HeroRobot.RobotControllerComponent.Invoke("PullObject", Constants.RobotHarpoonDelay);

                mAttachedObject = contactPoint.otherCollider.gameObject;
				// The arrow follows the target as a kinematic child with its collider off, so it
				// rides along without colliding again.
				transform.parent = mAttachedObject.transform;

				mAttachedObject.rigidbody.velocity = Vector3.zero;
				
				rigidbody.isKinematic = true;
				collider.enabled = false;
			}
			else if (contactPoint.otherCollider.rigidbody == null )
			{
				Leave();
			}
		}
	}
	
	/// <summary>
	/// Destroy harpoon arrow
	/// </summary>
	private void Leave()
	{
		State = EState.Dead;
		
		// The robot controller is put back into its Sweem state before the arrow is removed.
		AppRoot.Instance.HeroRobot.RobotControllerComponent.State = RobotController.EState.Sweem;	
		
		Destroy(gameObject);
	}
	
	#region Accessors 
	/// <summary>
	/// Game object state
	/// </summary>
	public EState State 
	{
		get {return mCurrentState;}
		set {
			mCurrentState = value;
		}
	}
	
	/// <summary>
	/// Attached object that will be pull
	/// </summary>
	public GameObject AttachedObject 
	{
		get {return mAttachedObject;}
		set {
			mAttachedObject = value;
		}
	}
	#endregion
}
