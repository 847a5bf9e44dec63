/*
 * Implements a timed charge. While Firing, it counts fireTime down each frame. Once the time is
 * used up, it spawns the stoneFall prefab, runs the inherited area destruction and removes itself.
 * Start shows the Flare child only when Firing and hides it when Pickable.
 */
using UnityEngine;

public class Dynamite : Explosive
{
	public enum EState
	{
		Firing,
		Explode,
		Pickable
	}
	
	public EState mCurrentState;
	
	public float fireTime = 5f;
	private GameObject mFlare;
	
	public GameObject stoneFall;
	
	protected override void Start()
	{
		base.Start();
		
		mFlare = FindComponentInTree("Flare");
		
		if(State == EState.Pickable)
		{
			mFlare.SetActive(false);
		}
		else if (State == EState.Firing)
		{
			mFlare.SetActive(true);
		}
	}
	
	protected override void GameUpdate()
	{
		
		base.GameUpdate();
		
		// Countdown and detonation fall on separate frames. With 5 seconds at 0.02 s per frame,
		// the timer reaches zero after about 250 frames and the charge blows on the next one.
		if(State == EState.Firing && fireTime > 0)
		{
			fireTime -= Time.deltaTime;				
		}
		else if(State == EState.Firing && fireTime <= 0)
		{
			State = EState.Explode;
			
			Instantiate(stoneFall, transform.position, Quaternion.identity);
			
			DestroyEnviorment();
			
			Destroy(gameObject);
		}
	}

	#region Accessors 
	/// <summary>
	/// Game object state
	/// </summary>
	public EState State 
	{
		get {return mCurrentState;}
		set {
			mCurrentState = value;
		}
	}
	#endregion
}
