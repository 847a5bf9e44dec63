/*
 * Spins the object continuously by rotationSpeed degrees per second about each enabled local axis,
 * and applies every enabled axis in the same frame.
 */
using UnityEngine;

public class LoopRotator : BaseBehaviour {

	public float rotationSpeed = 60f;
	public bool X;
	public bool Y =true;
	public bool Z;
	
	// Update is called once per frame
	protected override void GameUpdate () {
		base.GameUpdate ();

		if(X){
			transform.Rotate(rotationSpeed * Time.deltaTime, 0, 0);
		} if(Y){
			transform.Rotate(0, rotationSpeed * Time.deltaTime, 0);
		} if(Z){
			transform.Rotate(0, 0, rotationSpeed * Time.deltaTime);
		}
	}
}
