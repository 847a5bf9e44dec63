/*
 * Refills the hero's oxygen from a limited store. When the object named Hero enters while the
 * station is Full and the hero's oxygen is below a threshold, an activation effect spawns and the
 * charging clip plays. On each physics step while it stays, oxygen moves from oxygenCapacity to
 * the hero at a constant rate. When the store runs out the state becomes Empty, which hides the
 * green light and brings back the idle clip. Leaving a Full station also restores that clip.
 */
using UnityEngine;

public class OxygenStation : BaseBehaviour {

	public enum EState { Full, Empty };

	public AudioClip chargingSound;
	public float oxygenCapacity = 0.5f; //время работы станции (секунд)
	public GameObject stationActivation;

	private AudioClip mNotChargingSound;
	private GameObject mGreenLight;
	/// <summary>
	/// Starts as Full, the first enum value, without running the setter, so the green light keeps
	/// its scene state.
	/// </summary>
	private EState mCurrentState;

	protected override void Start () {
		base.Start ();

		// The clip set on the audio source in the scene becomes the idle sound, restored whenever
		// charging stops.
		mNotChargingSound = audio.clip;
		mGreenLight = FindComponentInTree ("GreenLight");
	}
	
	private void OnTriggerStay(Collider other) {
		if(other.name == "Hero" && State == EState.Full && AppRoot.Instance.MainHero.OxygenLevel.Value < Constants.OxygenStationTreshold){

			float oxygenDelta = Constants.OxygenStationPumpingSpeed * Time.deltaTime;
			AppRoot.Instance.MainHero.OxygenLevel.Value += oxygenDelta;

			oxygenCapacity -= oxygenDelta;
			if(oxygenCapacity <= 0f){
				State = EState.Empty;
			}
		}
	}

	private void OnTriggerEnter(Collider other) {
		if(other.name == "Hero" && State == EState.Full && AppRoot.Instance.MainHero.OxygenLevel.Value < Constants.OxygenStationTreshold){
			//анимация включения станции
			Instantiate(stationActivation, transform.position, Quaternion.identity);

			//музыка
			audio.clip = chargingSound;
			audio.Play();
		}
	}
	
	private void OnTriggerExit(Collider other) {
		if(other.name == "Hero" && State == EState.Full ){
			//музыка
			audio.clip = mNotChargingSound;
			audio.Play();
		}
	}

	#region PROPERTYES

	public EState State{
		get {return mCurrentState; }
		set {

			if(value == EState.Empty){
				mGreenLight.SetActive(false);
				audio.clip = mNotChargingSound;
				audio.Play();
			}

			if(value == EState.Full){
				mGreenLight.SetActive(true);
			}

			mCurrentState = value;
		}
	}

	#endregion
}
