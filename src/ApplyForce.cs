/*
 * Pushes its rigidbody each game update by force scaled by frame time.
 */
using UnityEngine;

public class ApplyForce : BaseBehaviour {

	public Vector3 force = new Vector3(0, 0, 1000);

	protected override void GameUpdate () {
		base.GameUpdate ();

		rigidbody.AddForce(force * Time.deltaTime);
	}

}
