/*
 * Plays this object's audio only between entry and exit. Each stay tick pulls the hero's rigidbody
 * toward the sender, with a force shaped by powerCurve.
 */
using UnityEngine;

public class TriggerMagnite : TriggerBase 
{
    public AnimationCurve powerCurve;

    protected override void Start()
    {
        base.Start();
        audio.Stop();
    }

    public override void EnterAction(GameObject sender)
    {
        base.EnterAction (sender);
        audio.Play();
    }
    
    public override void ExitAction(GameObject sender)
    {
        base.ExitAction (sender);
	    audio.Stop();
    }
	
	public override void StayAction (GameObject sender)
	{
		base.StayAction (sender);
		
	    Vector3 Direction = (sender.transform.position - AppRoot.Instance.MainHero.position).normalized;
	    // The sender's collider must be a SphereCollider, because its radius scales the pull.
	    SphereCollider mySphere = sender.collider as SphereCollider;
	    float distance = Vector3.Distance(sender.transform.position, AppRoot.Instance.MainHero.position);
	    // Closeness runs from 0 at the sphere edge to 1 at the centre. For example, a radius of 5
	    // and a distance of 2 give 0.6. The radius is the collider's unscaled local value.
	    float timeValue = (1.0f - distance/mySphere.radius);
	    AppRoot.Instance.MainHero.rigidbody.AddForce(Direction * powerCurve.Evaluate(timeValue));
	}
}
