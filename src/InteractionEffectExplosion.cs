/*
 * Adds camera shake to an explosion effect. Start enters Shake. Each game update then moves the
 * main camera by the two shake curves at the elapsed time, scaled by the fade curve at the hero
 * robot's distance, explosionPower and a constant. When the timer passes the x curve's last key,
 * the state turns Calm, which puts the camera back at its stored rest position.
 */
using UnityEngine;

public class InteractionEffectExplosion : InteractionEffect {


	public AnimationCurve xShakeDelta;
	public AnimationCurve yShakeDelta;
	public AnimationCurve distanceFade;

	public enum EState {Shake, Calm};

	public float explosionPower;

	private EState mCurrentState = EState.Calm;
	private float mShakeTimer;
	private Vector3 mCameraInitialPosition;

	protected override void Start () {
		base.Start ();

		// Replaced at once by the State setter, which stores the camera's local position instead.
		mCameraInitialPosition = Camera.main.transform.position;
		State = EState.Shake;
	}

	protected override void GameUpdate ()
	{
		base.GameUpdate ();

		if(State == EState.Shake){

			float dist = Vector3.Distance(transform.position, AppRoot.Instance.HeroRobot.position);

			if(Random.Range(0,1) == 0){
				Camera.main.transform.localPosition += 
					new Vector3(xShakeDelta.Evaluate(mShakeTimer), 0, yShakeDelta.Evaluate(mShakeTimer)) * 
						distanceFade.Evaluate(dist) * explosionPower * Time.deltaTime * Constants.CameraShakeMult;
			}

			mShakeTimer += Time.deltaTime;

			if(mShakeTimer > xShakeDelta.keys[xShakeDelta.length-1].time){
				State = EState.Calm;
			}
		}
	}

	#region PROPERTYES

	public EState State{
		get{ return mCurrentState;}
		set{
			// Entering Shake restarts the timer and keeps the rest position, which Calm restores.
			if(value == EState.Shake){
				mShakeTimer = 0;
				mCameraInitialPosition = Camera.main.transform.localPosition;
			}
			else if(value == EState.Calm){
				Camera.main.transform.localPosition = mCameraInitialPosition;
			}

			mCurrentState = value;
		}
	}

	#endregion
}
