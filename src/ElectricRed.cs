/*
 * Implements a variant whose touch kills the main hero outright, with no health state check, then
 * plays the shared shock animation, effect and Stunning object.
 */
using UnityEngine;

public class ElectricRed : Electric
{
	protected override  void HeroTriggerEnter()
	{		
		AppRoot.Instance.MainHero.Die();
		mAnimator.SetInteger("State", 2);
        Instantiate(shockEffect, transform.position, Quaternion.identity);
        GameObject stunningGo = Instantiate(stunning) as GameObject;
        stunningGo.transform.parent = AppRoot.Instance.MainHero.transform;
        stunningGo.transform.localPosition = Vector3.zero;
        stunningGo.name = "Stunning";
    }	
}
