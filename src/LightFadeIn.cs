/*
 * Fades the light from 0 up to the intensity it had at Start, and then stops changing it.
 */
using UnityEngine;

[RequireComponent (typeof(Light))]
public class LightFadeIn : MonoBehaviour {

	private float mLightTargetIntensity;
	
	enum LightFadeState
	{
		fade, none
	}
	
	private LightFadeState mLightState;
	public float fadeInSpeed = .5f;

	void Start () 
	{
		mLightTargetIntensity = gameObject.light.intensity;
		gameObject.light.intensity = 0;
		mLightState = LightFadeState.fade;
	}

	void Update ()
	{
		

		if (mLightState == LightFadeState.fade)
		{
			gameObject.light.intensity = Mathf.Lerp(gameObject.light.intensity, mLightTargetIntensity, fadeInSpeed*Time.deltaTime);
			// Lerp with a small factor only approaches the target, so the fade ends on two-decimal
			// string equality; 0.996 against 1 matches.
			if (gameObject.light.intensity.ToString("0.00") == mLightTargetIntensity.ToString("0.00"))
			{
				mLightState = LightFadeState.none;
				return;
			}
		}
	}
	
}
