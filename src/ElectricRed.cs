using UnityEngine;

public class ElectricRed : Electric
{
	/// <summary>
	/// Kills the hero on any contact, with no health-state check. The effects spawn after Die.
	/// </summary>
	protected override  void HeroTriggerEnter()
	{		
		AppRoot.Instance.MainHero.Die();
		mAnimator.SetInteger("State", 2);
        GameObject tmp = Instantiate(shockEffect, transform.position, Quaternion.identity) as GameObject;
        GameObject tmpStunning = Instantiate(stunning) as GameObject;
        tmpStunning.transform.parent = AppRoot.Instance.MainHero.transform;
        tmpStunning.transform.localPosition = Vector3.zero;
        tmpStunning.name = "Stunning";
    }	
}
