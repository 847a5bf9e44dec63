/*
 * Implements a sliding gate that eases toward its start position, or toward a point openDistance
 * behind it along its forward axis, with each TriggerGate call flipping between the two.
 */
using UnityEngine;

public class Gate : BaseBehaviour { 
	
	public float openDistance = 5f;
	public float moveSpeed = 10;
	
	private bool mOpened;
	private Vector3 mStartPoint;
	
	protected override void Start()
	{
		base.Start();
		
		mStartPoint = transform.position;
	}
	
	protected override void GameUpdate()
	{
		base.GameUpdate();
		
		if(mOpened)
		{
			// Blends by moveSpeed times frame time, so 10 at 0.02 s covers a fifth of the
			// remaining distance per frame and slows near the end.
			transform.position = Vector3.Lerp(transform.position, mStartPoint - openDistance * transform.forward, moveSpeed * Time.deltaTime);
		}
		else
		{
			transform.position = Vector3.Lerp(transform.position, mStartPoint, moveSpeed * Time.deltaTime);
		}
	}
	
	/// <summary>
	/// Public method - trigger gate
	/// </summary>
	public void TriggerGate()
	{
		mOpened = !mOpened;
		
		// Sent once, when the gate opens.
		if(mOpened)
		{
			ActionNotify("Open", null);
		}
		
		// The sound plays on both opening and closing, while the "Open" notice is only sent on
		// opening.
		audio.Play();
	}
	
	void OnDrawGizmos() 
	{
        Gizmos.color =Color.red;    
		
		DrawArrow(transform.position, transform.forward * 2f, 0.25f, 20f);
	}
}
