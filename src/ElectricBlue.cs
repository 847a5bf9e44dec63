/*
 * Implements a variant whose touch changes the main hero's oxygen level by heroDeltaOxygen instead
 * of changing its health state. It logs the change on the robot as a percentage and plays the same
 * shock animation, effect and Stunning object.
 */
using UnityEngine;

public class ElectricBlue : Electric
{
	/// <summary>
	/// Logged as the value times 100 with no decimals, so -0.2 appears as -20 followed by a percent
	/// sign.
	/// </summary>
	public float heroDeltaOxygen = -0.2f;
	
	protected override  void HeroTriggerEnter()
	{
        AppRoot.Instance.MainHero.OxygenLevel.Value += heroDeltaOxygen;
        AppRoot.Instance.HeroRobot.Log.AddLog(AppRoot.Instance.GetTranslatedString("Oxygen") + (heroDeltaOxygen * 100f).ToString("0") + "%");

        mAnimator.SetInteger("State", 2);
        Instantiate(shockEffect, transform.position, Quaternion.identity);
        GameObject stunningGo = Instantiate(stunning) as GameObject;
        stunningGo.transform.parent = AppRoot.Instance.MainHero.transform;
        stunningGo.transform.localPosition = Vector3.zero;
        stunningGo.name = "Stunning";
    }	
}
