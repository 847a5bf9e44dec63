/*
 * Gives a rolling stone its sound and impact effects. On each game update the audio volume follows
 * the spin speed. A collision whose relative speed reaches activationImpulse spawns an effect at
 * the first contact point, chosen by the name of the hit collider's parent: Metall, Stone or Wood.
 */
using UnityEngine;

public class RoundStone : BaseBehaviour {

	public GameObject sludgePrefab;
	public GameObject[] collisionsStone;
	public GameObject collisionMetall;
	public GameObject collisionWood;
	public float activationImpulse = 1f;
	
	protected override void GameUpdate() {
		base.GameUpdate ();

		// Unity clamps volume to the range 0 to 1, so a stone spinning at one radian per second or
		// faster plays at full volume.
		audio.volume = rigidbody.angularVelocity.magnitude;
	}

	public void OnCollisionEnter(Collision collision){

		if(collision.relativeVelocity.magnitude < activationImpulse){
			return;
		}

		ContactPoint contact = collision.contacts[0];
		
		if(contact.otherCollider.transform.parent != null){
			if(contact.otherCollider.transform.parent.name == "Metall"){
				Instantiate(collisionMetall, contact.point, Quaternion.identity);
			} else if(contact.otherCollider.transform.parent.name == "Stone"){
				
				GameObject sludge = Instantiate(sludgePrefab, contact.point, Quaternion.identity) as GameObject;
				sludge.transform.rotation = Quaternion.Euler(0f, Quaternion.LookRotation(Vector3.down, contact.normal).eulerAngles.y, 0f);

				// The int overload of Range excludes its upper bound, so for a three-element array
				// it returns 0, 1 or 2.
				int i = Random.Range(0, collisionsStone.Length);
				Instantiate(collisionsStone[i], contact.point, Quaternion.identity);
			} else if (contact.otherCollider.transform.parent.name == "Wood"){
				Instantiate(collisionWood, contact.point, Quaternion.identity);
			}
		}
	}
}
