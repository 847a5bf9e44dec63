/*
 * While in Action, sets the light's intensity from lightCurve, sampled at the seconds since Action
 * was entered. Every OnEnable re-enters Action, and Idle leaves the intensity unchanged.
 */
using UnityEngine;

[RequireComponent(typeof(Light))]
public class LightIntensity : MonoBehaviour {
	
	public AnimationCurve lightCurve;

    public enum EState
    {
        Idle, Action
    }
    
  

    EState mCurrentState;

    public  EState State
    {
        get
        {
            return mCurrentState;
        }
        set
        {
            // Setting Action again, even while already in Action, restarts the curve from time 0.
            if (value == EState.Action)
            {
                mActionStartTime = Time.time;
            }

            mCurrentState = value;
        }
    }

    float mActionStartTime;

	void Start ()
    {
	
	}

    void OnEnable()
    {
      State = EState.Action;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (State == EState.Action)
        {
            light.intensity = lightCurve.Evaluate(Time.time - mActionStartTime);
        }
	}
}
