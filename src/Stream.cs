/*
 * Acts as a current that pushes rigidbodies along its forward axis. While the object named Hero is
 * inside, the main hero's move state is held at NonControled; leaving the trigger, or disabling or
 * destroying the stream while the hero is in it, sets it back to Idle. On each physics step, every
 * rigidbody inside whose name is not in exceptList gets forceMagnitude along forward, multiplied
 * by a constant for the object named Robot. On each game update, every live particle's velocity is
 * set along forward as well, so the visuals flow the same way.
 */
using System.Linq;
using UnityEngine;

public class Stream : BaseBehaviour {

	public float forceMagnitude; //магнитуда силы потока

	public string[] exceptList = new string[]{"GarpoonArrow(Clone)"};

	private bool isActive = false;

	protected override void Start() {
		base.Start ();

		particleSystem.renderer.sortingOrder = 1000;
	}

	protected override void GameUpdate() {
		base.GameUpdate ();

		//изменяем force item-а
		if(particleSystem != null){
			//Create an temporary array to store particles
			ParticleSystem.Particle[] particles = 
				new ParticleSystem.Particle[particleSystem.particleCount + 1];

			//Copy all the particles into the array. 
			int particlesAlive = particleSystem.GetParticles(particles);

			for(int i = 0; i < particlesAlive; i++)
			{
				//Change the particle velocity here. 
				particles[i].velocity = forceMagnitude * transform.forward *.00005f;
			}
			//Apply any modifications back to the particle system. 
			particleSystem.SetParticles(particles, particlesAlive);
		}
	}

	void OnTriggerEnter(Collider other){
		if(other.name == "Hero"){
			AppRoot.Instance.MainHero.MoveState = HeroMoveStates.NonControled;
			isActive = true;
		}
	}
	
	void OnTriggerExit(Collider other){
		if(other.name == "Hero"){
			AppRoot.Instance.MainHero.MoveState = HeroMoveStates.Idle;
			isActive = false;
		}
	}

	void OnTriggerStay(Collider other){
		if (other.rigidbody != null && !exceptList.Contains(other.name)) {
			if(other.name == "Robot"){
				other.rigidbody.AddForce (Constants.RobotStreamPowerMultiplicator * 
				                          forceMagnitude * transform.forward * Time.deltaTime);
			} else { 
				other.rigidbody.AddForce (forceMagnitude * transform.forward * Time.deltaTime);
			}
		}
		if(other.name == "Hero"){
			// Set again on every physics step, so a move-state change made elsewhere while the
			// hero is inside lasts at most one step.
			AppRoot.Instance.MainHero.MoveState = HeroMoveStates.NonControled;
		}
	}

	void OnDisable(){
		if(isActive){
			AppRoot.Instance.MainHero.MoveState = HeroMoveStates.Idle;
			isActive = false;
		}
	}

	void OnDestroy(){
		if(isActive){
			AppRoot.Instance.MainHero.MoveState = HeroMoveStates.Idle;
			isActive = false;
		}
	}
	
	void OnDrawGizmos() {
		Gizmos.color = Color.red;
		DrawArrow (transform.position, transform.forward * 2f, 0.25f, 20f);
	}
}
