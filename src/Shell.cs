/*
 * Drives a shell's animator from the hero's presence. Entering the trigger sets Close. Leaving
 * sets CloseNoone and restarts a timer. After five seconds without the hero the shell goes back to
 * Idle.
 */
using UnityEngine;

public class Shell : BaseBehaviour {

	public enum EState {Idle, Close, CloseNoone}

	public EState mState;

	private float mFearTimer;
	private Animator mAnimator;

	protected override void Start () {
		base.Start ();

		mAnimator = GetComponent(typeof(Animator)) as Animator;

		if(mAnimator == null){
			Debug.LogWarning("Can't find animator "+gameObject);
		}
	}

	void OnTriggerEnter(Collider collider){
		if(collider.name == "Hero"){
			State = EState.Close;
		}
	}
	
	void OnTriggerExit(Collider collider){

		if(collider.name == "Hero"){
			State = EState.CloseNoone;
			mFearTimer = 0f;
		}
	}

	protected override void GameUpdate ()
	{
		base.GameUpdate ();

		if(State == EState.CloseNoone){
			mFearTimer += Time.deltaTime;
			if(mFearTimer > 5f){
				State = EState.Idle;
				// Runs after the Idle setter has written 0, so the animator parameter ends at 2.
				// The setter has no branch for CloseNoone, which leaves the parameter at 1 until
				// then.
				mAnimator.SetInteger("State", 2);
				mFearTimer = 0;
			}
		}
	}

	#region PROPERTYES

	public EState State{
		get {return mState;} 

		set {

			if(value == EState.Idle){
				mAnimator.SetInteger("State", 0);
			} else if(value == EState.Close){
				mAnimator.SetInteger("State", 1);
			}

			mState = value;
		}
	}

	#endregion
}
