/*
 * Fades out and removes a sprite piece. On enable it schedules Destroying after a random delay
 * between two constants; that shows the Dust child, draws it at sorting order 7 and enters the
 * Destroying state. From then on, each game update runs a timer and destroys the object once the
 * timer passes a constant.
 */
using UnityEngine;

public class BoxPiece : BaseBehaviour {

	public enum EState{Idle, Destroying};

	public EState mState;

	private float destroyTimer;
	private GameObject mDust;
	private SpriteRenderer mSpriteRenderer;

	public void OnEnable(){
		Invoke("Destroying", Random.Range(Constants.DestructableDestroyTimeRandomStart, Constants.DestructableDestroyTimeRandomEnd));
	}

	private void Destroying(){
		mDust = FindComponentInTree("Dust");
		mDust.renderer.sortingOrder = 7;
		mSpriteRenderer = GetComponent(typeof(SpriteRenderer)) as SpriteRenderer;
		mDust.SetActive(true);
		State = EState.Destroying;
	}

	protected override void GameUpdate () {
		base.GameUpdate ();

		if(State == EState.Destroying){
			destroyTimer += Time.deltaTime;
			// Lerping by a fixed fraction of the remaining gap each frame makes the fade ease out,
			// so alpha approaches zero without being set to it.
			mSpriteRenderer.color = Color.Lerp(mSpriteRenderer.color, new Color(0f, 0, 0f, 0f), Constants.DestructableFadeoutSpeed * Time.deltaTime);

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
