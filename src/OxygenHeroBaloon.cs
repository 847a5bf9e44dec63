/*
 * Tracks the hero's oxygen as a fraction from 0 to 1. It drains the value at a fixed rate each
 * physics step and kills the hero once it drops below zero, also sending "NoOxygen".
 */
using UnityEngine;

public class OxygenHeroBaloon : BaseBehaviour
{
	public bool ignoreGlobalOxygen = true;
	public float mValue = 1;
	public float oxygenTime = 30;

	protected override void Start()
	{
		base.Start();
		
		if(!ignoreGlobalOxygen)
		{
            // The starting value is read from the save key for the previous level number,
            // defaulting to Constants.OxygenDefaultLevel, and clamped by Value.
            Value = PlayerPrefs.GetFloat("OxygenLevel " + (AppRoot.GetCurrentLevel() - 1), Constants.OxygenDefaultLevel);
		}
	}
	
	protected override void GameFixedUpdate()
	{
		base.GameFixedUpdate();
		
		if(AppRoot.Instance.MainHero != null)
		{
			// With oxygenTime 30 and a 0.02 s step, each step removes about 0.00067, so a full
			// tank lasts 30 seconds. Die and "NoOxygen" repeat on every step while the value stays
			// below zero and a hero exists.
			mValue -= Time.fixedDeltaTime / oxygenTime;
			
			if(mValue < 0)
			{
				AppRoot.Instance.MainHero.Die();
				
				ActionNotify("NoOxygen", null);
			}
		}
	}
	
	public float Value 
	{
		get{return mValue;}
		// Writes through this property are clamped to 0..1, but the drain above writes the field
		// directly and can go below 0.
		set{mValue = Mathf.Clamp(value, 0, 1);}
	}
	
}
