using UnityEngine;

/// <summary>
/// Destroys itself after the longer of the particle duration and the audio clip length.
/// </summary>
public class InteractionEffect : BaseBehaviour {

	protected override void Start () {
		base.Start ();

		float particleLifetime = 0;
		float audioLifetime = 0;

		if(particleSystem != null){
			particleLifetime = particleSystem.duration;
		} 
		if(audio != null){
			// Needs a clip whenever an AudioSource is present.
			audioLifetime = audio.clip.length;
		}

		if(particleLifetime > audioLifetime){
			Invoke("SelfDestroy", particleLifetime);
		} else {
			Invoke("SelfDestroy", audioLifetime);
		}


	}
	
	protected void SelfDestroy(){
		Destroy(gameObject);
	}

}
