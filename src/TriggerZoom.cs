/*
 * Raises the camera's local Y by distance, smoothly, after entry or timed activation. The camera
 * found by the MainCamera tag is used when none is assigned.
 */
using UnityEngine;

public class TriggerZoom : TriggerBase
{

    #region Properties
    public TriggerZoom.EState State
    {
	set
	{
            mState = value;
	}
		
	get
	{
            return mState;
	}
    }
    #endregion
	
    #region Fields
    public GameObject mCamera;
    public TriggerZoom.EState mState = TriggerZoom.EState.Idle;
    public float distance = 25f;
    public float speed = 0.3f;

    private float mInitY;
    #endregion
	
    #region Enums
    public enum EState
	{
		Idle,
		Zooming,
	}
    #endregion

    #region Methods
    protected override void Start()
    {
        base.Start();

        if (mCamera == null)
            mCamera = GameObject.FindGameObjectWithTag("MainCamera");
    } 
	
    public override void EnterAction(GameObject sender)
	{
            base.EnterAction(sender);
			// The target is recorded Y plus distance. For example, 10 + 25 gives 35. Entering
			// again mid-zoom records a higher Y, so the target moves further up.
			mInitY = mCamera.transform.localPosition.y;
            State = EState.Zooming;		
	}
	
    protected override void TimeActivated()
	{
            base.TimeActivated();
		
            if (!mTimerFired)
            {
                EnterAction(null);
                mTimerFired = true;
            }
        }

    protected override void GameUpdate()
	{
            base.GameUpdate();
		
            if (State == EState.Zooming)
            {
                 // X and Z follow the current position, and each frame closes speed × deltaTime of
                 // the gap.
                 mCamera.transform.localPosition = Vector3.Lerp(mCamera.transform.localPosition,new Vector3(mCamera.transform.localPosition.x,mInitY+distance,mCamera.transform.localPosition.z),
					speed * Time.deltaTime);
                // Within 0.1 of the target the zoom stops, because the lerp only approaches the
                // value.
                if(Mathf.Abs(mCamera.transform.localPosition.y - (mInitY+distance))<0.1f)
                {
			State = EState.Idle;
			
                }
                    
            }
    }

    #endregion
}
