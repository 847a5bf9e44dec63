/*
 * On any collision it calls the inherited explosion and destroy helpers, then removes itself.
 */
using UnityEngine;

public class Rocket : Explosive {

	void OnCollisionEnter(Collision collision){
		MakeExplosion ();
		DestroyHero();
		DestroyElectrics();

		Destroy (gameObject);
	}

}
