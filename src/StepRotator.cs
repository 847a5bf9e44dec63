using UnityEngine;

/// <summary>
/// Turns once by deltaAngle degrees, then goes Idle. Setting State to Rotate starts the next step
/// from the current rotation.
/// </summary>
public class StepRotator : BaseBehaviour {

	public enum EState { Idle, Rotate };
	
	public float rotationSpeed = 60f;
	public float deltaAngle = 90f;
	public bool X;
	public bool Y;
	public bool Z;

	/// <summary>
	/// Starts in Rotate, so the first step runs right away toward the target set in Start.
	/// </summary>
	public EState mCurrentState = EState.Rotate;

	private Quaternion mTargetRotation;

	protected override void Start () {
		base.Start ();

		// With several axes set, the last one checked wins: Z over Y over X. X turns about the
		// object's own X axis, which stays right past a pitch of 90, where Euler angles flip.
		if(X){
			mTargetRotation = transform.rotation * Quaternion.Euler(deltaAngle, 0f, 0f);
		} 
		if(Y){
			mTargetRotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y + deltaAngle , transform.rotation.eulerAngles.z);
		} if(Z){
			mTargetRotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y , transform.rotation.eulerAngles.z + deltaAngle);
		}
	}

	// Update is called once per frame
	protected override void GameUpdate () {
		base.GameUpdate ();

		if(State == EState.Rotate){
			transform.rotation = Quaternion.RotateTowards(transform.rotation, mTargetRotation, rotationSpeed * Time.deltaTime);

			// RotateTowards lands exactly on the target once it is within one step, so this
			// comparison is reached.
			if(transform.rotation == mTargetRotation){
				State = EState.Idle;
			}
		}


	}

	#region PROPERTYES

	public EState State {
		get {return mCurrentState;}

		set {
			// The target is recomputed from the current rotation, e.g. yaw 90 with deltaAngle 90
			// aims at 180.
			if(value == EState.Rotate){

				if(X){
					mTargetRotation = transform.rotation * Quaternion.Euler(deltaAngle, 0f, 0f);
				} 
				if(Y){
					mTargetRotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y + deltaAngle , transform.rotation.eulerAngles.z);
				} if(Z){
					mTargetRotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y , transform.rotation.eulerAngles.z + deltaAngle);
				}

			}

			mCurrentState = value;
		}
	}

	#endregion
}
