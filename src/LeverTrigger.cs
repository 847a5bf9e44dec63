/*
 * Implements a lever that toggles the Gate it finds under the name "Gate" when a non-kinematic
 * rigidbody enters its trigger. The lever then swings toward its new side. TriggerLever turns it a
 * little each frame and tracks the remaining travel in mAngleYTransformCounter, which runs between
 * 0 and ROTATION_ANGLE_Y.
 */
using UnityEngine;

public class LeverTrigger : BaseBehaviour
{
	public float toggleSpeed = 8;
	
	private const float ROTATION_ANGLE_Y = 30;
	private bool mOpening;
	
	/// <summary>
	/// A value of 30 is the closed side and 0 the open side. A toggle midway resumes from the
	/// current value.
	/// </summary>
	private float mAngleYTransformCounter;
	
	private Gate mGate;
	
	protected override void Start()
	{
		base.Start();
		
		mGate = (Gate)FindComponentInTree(typeof(Gate), "Gate");
		
		mAngleYTransformCounter = ROTATION_ANGLE_Y;
		mOpening = false;
	}
	
	protected override void GameUpdate()
	{
		base.GameUpdate();

        TriggerLever();		
	}
	
	// Helper private methods
	private void TriggerLever()
	{
		// Turns at toggleSpeed degrees per second, so the default 8 takes 3.75 s for the full 30
		// degrees. The last frame may overshoot the limit by one step.
		if(!mOpening && mAngleYTransformCounter < ROTATION_ANGLE_Y)
		{
			transform.localRotation = Quaternion.Euler(0f, transform.rotation.eulerAngles.y - Time.deltaTime * toggleSpeed, 0f);
			
            mAngleYTransformCounter += Time.deltaTime * toggleSpeed;
		}
		else if(mOpening && mAngleYTransformCounter > 0)
		{
			transform.localRotation = Quaternion.Euler(0f, transform.rotation.eulerAngles.y + Time.deltaTime * toggleSpeed, 0f);
		
            mAngleYTransformCounter -= Time.deltaTime * toggleSpeed;
        }
	}
	
	public void Toggle()
	{
        mOpening = !mOpening;

        mGate.TriggerGate();
		
		audio.Play();
	}
	
	void OnTriggerEnter(Collider other)
	{
		// Every qualifying entry toggles, so two bodies entering one after another open and then
		// close the gate.
		if(other.collider.rigidbody != null && !other.collider.rigidbody.isKinematic)
		{
            Toggle();
        }		
	}
}
