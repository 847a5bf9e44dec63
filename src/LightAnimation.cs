/*
 * Makes the light flicker between its starting intensity and LightTargetMin. Each frame it moves
 * toward the current end by a random step and reverses when the intensity matches that end to two
 * decimals.
 */
using UnityEngine;

[RequireComponent (typeof(Light))]
public class LightAnimation : MonoBehaviour {

	enum LightFadeState
	{
		fade, fadeback
	}
	private float LightTargetMax = 1;
	public float LightTargetMin;
	private LightFadeState mLightState;
	public float fadeSpeed = .5f;

	void Start ()
	{
		mLightState = LightFadeState.fade;
		LightTargetMax = gameObject.light.intensity;
	}
	
	void Update () 
	{
		// Values are compared as two-decimal strings so the floats can match without exact
		// equality; 0.996 and 1.0 both format as 1.00.
		if (gameObject.light.intensity.ToString("0.00") == LightTargetMax.ToString("0.00"))
		{
			mLightState = LightFadeState.fadeback;
		}
		if (gameObject.light.intensity.ToString("0.00") == LightTargetMin.ToString("0.00"))
		{
			mLightState = LightFadeState.fade;
		}
		if (mLightState == LightFadeState.fade)
		{
			gameObject.light.intensity = Mathf.MoveTowards (gameObject.light.intensity, LightTargetMax, Random.value*fadeSpeed* Time.deltaTime);
			
		}
		if (mLightState == LightFadeState.fadeback)
		{
			gameObject.light.intensity = Mathf.MoveTowards(gameObject.light.intensity, LightTargetMin, Random.value *fadeSpeed*  Time.deltaTime);
		}
	}
	

}
