/*
 * Lays seagrass down while the hero stands in its trigger and lets it rise again afterwards.
 * Entering sets Fallen. Leaving sets FalledNoone and zeroes a timer. Five seconds later it returns
 * to Idle.
 */
using UnityEngine;

public class ShortSeagrass : BaseBehaviour {

	public enum EState {Idle, Fallen, FalledNoone}

	public EState mState;
	
	private float mRisingTimer;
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
			State = EState.Fallen;
		}
	}
	
	void OnTriggerExit(Collider collider){
		
		if(collider.name == "Hero"){
			State = EState.FalledNoone;
			mRisingTimer = 0f;
		}
	}
	
	protected override void GameUpdate ()
	{
		base.GameUpdate ();
		
		if(State == EState.FalledNoone){
			mRisingTimer += Time.deltaTime;
			if(mRisingTimer > 5f){
				State = EState.Idle;
				// Overrides the 0 that the Idle setter has just written, so the parameter ends at
				// 2. While the state is FalledNoone the setter changes nothing, and the parameter
				// stays at 1.
				mAnimator.SetInteger("State", 2);
				mRisingTimer = 0;
			}
		}
	}
	
	#region PROPERTYES
	
	public EState State{
		get {return mState;} 
		
		set {
			
			if(value == EState.Idle){
				mAnimator.SetInteger("State", 0);
			} else if(value == EState.Fallen){
				mAnimator.SetInteger("State", 1);
			}
			
			mState = value;
		}
	}
	
	#endregion
}
