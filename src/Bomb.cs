/*
 * Implements a chained bomb that is pushed along the positive z axis. The push is weak while it is
 * tethered and stronger once its rope breaks. It explodes when a harpoon arrow hits it or when a
 * collision carries enough momentum. OnBreak switches it to Floating, and GameUpdate applies the
 * force for the current state. OnCollisionEnter decides whether to call Explode. Explode runs the
 * inherited Explosive damage pass, then frees the surviving chain links from the shared parent
 * object and pushes them away. Last, it destroys that parent and the bomb.
 */
using UnityEngine;
using System.Collections.Generic;

public class Bomb : Explosive
{
	
	public enum EState
	{
		Connected,
		Floating,
		Explode
	}
	
	public EState mCurrentState;
	
	public float staticArhimedPower = 250f;
	public float floatingArhimedPower = 2500f;
	public float explodeImpulse = 500f;

	protected override void Start()
	{
		base.Start();
		
		// Put to sleep so the body stays at rest until a force or contact wakes it.
		rigidbody.Sleep();
	}
	
	/// <summary>
	/// Receives the rope's break event. Velocity is zeroed so floating starts from rest, and
	/// listeners are sent "BreakRope".
	/// </summary>
	void OnBreak(UltimateRope.RopeBreakEventInfo breakInfo)
	{
		State = EState.Floating;
		
		rigidbody.velocity = Vector3.zero;
		
		ActionNotify("BreakRope", null);
	}
	
	protected override void GameUpdate()
	{
		base.GameUpdate();
		
		if(State == EState.Connected)
		{
			// The force is scaled by frame time, so with the default 250 and a 0.02 s frame the
			// push is 5 units per frame.
			rigidbody.AddForce(new Vector3(0, 0, staticArhimedPower * Time.deltaTime));
		}
		else if (State == EState.Floating)
		{
			rigidbody.AddForce(new Vector3(0, 0, floatingArhimedPower * Time.deltaTime));
		}
	}
	
	void OnCollisionEnter(Collision collision)
	{
		// Once exploding, later contacts during teardown must not start a second explosion.
		if(State == EState.Explode)
		{
			return;
		}
		
		ContactPoint contactPoint = collision.contacts[0];
		
		// Harpoon arrow clones are matched by exact object name and detonate regardless of
		// momentum.
		if(contactPoint.otherCollider.name == "GarpoonArrow(Clone)")
		{
			Explode();
			return;
		}
		
		float otherMomentum;
		
		// Compute momentum of the bomb
		float bombMomentum = (rigidbody.velocity*rigidbody.mass).magnitude;

		if(contactPoint.otherCollider.rigidbody != null)
		{
			otherMomentum = (contactPoint.otherCollider.rigidbody.velocity*contactPoint.otherCollider.rigidbody.mass).magnitude;
		}
		else 
		{
			otherMomentum = 0;
		}
		
		// Overall momentum of two objects
		float overallMomentum = bombMomentum + otherMomentum;
		
		// The two momentum magnitudes are added, not compared as relative motion. For example, a
		// bomb of mass 2 at speed 100 gives 200, and a body of mass 10 at speed 40 gives 400. The
		// total of 600 is above 500, so the bomb explodes. A static collider adds 0.
		if(overallMomentum > explodeImpulse)
		{
			Explode();	
		}
	}
	
	private void Explode()
	{
		State = EState.Explode;
		
		DestroyEnviorment();
		
		// Expects the bomb's parent to carry the UltimateRope component, which is removed before
		// the links are freed.
		UltimateRope ultimateRope = (UltimateRope) transform.parent.GetComponent(typeof(UltimateRope));
		Destroy(ultimateRope);
		
		GameObject bombGo = gameObject;
		
		// Links are gathered first because the second loop sets each link's parent to null, which
		// would change the hierarchy being enumerated.
		List<Transform> chainChildren = new List<Transform>();
		
		foreach(Transform child in transform.parent)
		{
			// Join
			ConfigurableJoint joint = (ConfigurableJoint) child.GetComponent(typeof(ConfigurableJoint));
			// Ultimate rope script
			UltimateRopeLink link = (UltimateRopeLink) child.GetComponent(typeof(UltimateRopeLink));
			
			if(joint != null && link != null)
			{
				chainChildren.Add(child);
			}
		}
		
		foreach (Transform child in chainChildren)
		{
			// Links without a collider are removed outright instead of being flung.
			if(child.collider == null)
			{
				Destroy(child.gameObject);
				continue;
			}
			// Join
			ConfigurableJoint joint = (ConfigurableJoint) child.GetComponent(typeof(ConfigurableJoint));
			// Ultimate rope script
			UltimateRopeLink link = (UltimateRopeLink) child.GetComponent(typeof(UltimateRopeLink));
			// Remove joint
			Destroy(joint);
			// Remove script rope link
			Destroy(link);
			// Change default layer to prevent destroing in next round
			child.gameObject.layer = LayerMask.NameToLayer("Default");
			// Push chain
			child.rigidbody.AddExplosionForce(explosionPower, transform.position, destroyRadius);		
			
			// Freeze position y
			child.rigidbody.constraints = RigidbodyConstraints.FreezePositionY;
			
			// Unparented so that destroying the parent object below does not also destroy the
			// freed links.
			child.parent = null;
			child.name = "Broken chain";
		}
		
		// The bomb is unparented before both objects are destroyed.
		GameObject boxJoint = bombGo.transform.parent.gameObject;
		bombGo.transform.parent = null;
		
		Destroy(boxJoint);
		Destroy(bombGo);
	}
	
	
	void OnDrawGizmos() 
	{
        Gizmos.color = Color.blue;
		// Shows the explosion's destroyRadius in the editor.
		Gizmos.DrawWireSphere(transform.position, destroyRadius);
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
	#endregion
}
