/*
 * Plays its audio after delayTime seconds, then destroys itself once the clip has had time to
 * finish.
 */
using UnityEngine;

public class InteractionEffectDelayed : BaseBehaviour {

	public float delayTime = 3f;

	protected override void Start () {
		base.Start ();

		Invoke("StartAudio", delayTime);
		Invoke("SelfDestroy", delayTime + audio.clip.length);
	}

	protected void StartAudio(){
		audio.Play ();
	}
	
	protected void SelfDestroy(){
		Destroy(gameObject);
	}
	
}
