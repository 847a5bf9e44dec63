/*
 * Draws its particles at sorting order 6 and destroys the object five seconds after Start.
 */
using UnityEngine;
using System.Collections;

public class Studge : BaseBehaviour {

	protected override void Start ()
	{
		base.Start ();

		particleSystem.renderer.sortingOrder = 6;

		StartCoroutine(WaitSeconds(5f));

	}

	private IEnumerator WaitSeconds(float seconds){
		yield return new WaitForSeconds(seconds);

		Destroy (gameObject);
	}
}
