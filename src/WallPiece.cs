/*
 * Fades out and removes a wall piece. On enable it schedules Destroying after a random delay,
 * which shows the Dust child and enters Destroying; each game update then eases the material color
 * toward transparent black and destroys the object after a constant time.
 */
using UnityEngine;

public class WallPiece : BaseBehaviour {

	public enum EState{Idle, Destroying};

	public EState mState;
	
	private float destroyTimer;
	private GameObject mDust;
	
	public void OnEnable(){
		Invoke("Destroying", Random.Range(Constants.DestructableDestroyTimeRandomStart, Constants.DestructableDestroyTimeRandomEnd));
	}
	
	private void Destroying(){
		mDust = FindComponentInTree("Dust");
		mDust.SetActive(true);
		State = EState.Destroying;
	}
	
	protected override void GameUpdate () {
		base.GameUpdate ();
		
		if(State == EState.Destroying){
			destroyTimer += Time.deltaTime;
			// Reading renderer.material gives this renderer its own material instance, so the fade
			// leaves other objects that share the material unchanged.
			renderer.material.color = Color.Lerp(renderer.material.color, new Color(0f, 0, 0f, 0f), Constants.DestructableFadeoutSpeed * Time.deltaTime);
			
			if(destroyTimer > Constants.DestructableSelfDestroyTime){
				Destroy(gameObject);
			}
		}
	}
	
	
	
	#region PROPERTYES
	
	public EState State{
		get {return mState;}
		
		set {
			mState = value;
		}
	}

	#endregion
}
