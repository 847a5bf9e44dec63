/*
 * Runs a horror sequence. On entry it cuts the robot's lights and the music, lowers the push
 * forces and pauses speech playback. On exit it restores the music, push forces and speech. In
 * both states GameUpdate fades the lights back toward the levels captured at Start. A trigger
 * named gameObjectName starts the sequence and one named disableGameObjectName ends it. Each of
 * the two also flips activatingGameObject's active flag.
 */
using System.Linq;
using UnityEngine;

public class TriggerHorror : TriggerBase
{
	#region Properties
	/// <summary>
	/// Side effects run only on a real change, so a repeated enter or exit skips them.
	/// </summary>
	public TriggerHorror.EState State
	{
		set
		{
			if(mState != value)
			{
			    if(value == EState.EnterHorror)
			    {
			      AppRoot.Instance.HeroRobot.Spotlight.intensity = 0.0f;
			      AppRoot.Instance.HeroRobot.DirectedLight.intensity = 0.0f;
			      AppRoot.Instance.MusicModel.Volume = 0f;
			      // The hero keeps half of the default push force and the robot keeps 40 percent.
			      AppRoot.Instance.MainHero.HeroControllerComponent.pushForce = Constants.HeroDefaultPushForce * 0.5f;
			      AppRoot.Instance.HeroRobot.RobotControllerComponent.pushForce = Constants.RobotDefaultPushForce * 0.4f;
			      AppRoot.Instance.SpeachSystemModel.TriggerSpeachComponent.Pause();
			    }
			    else if(value == EState.ExitHorror)
			    {
			      // Exit also zeroes both lights, so they fade up from dark again.
			      AppRoot.Instance.HeroRobot.Spotlight.intensity = 0.0f;
			      AppRoot.Instance.HeroRobot.DirectedLight.intensity = 0.0f;
			      AppRoot.Instance.MusicModel.Volume = mInitialMusicVolume;
			      AppRoot.Instance.MainHero.HeroControllerComponent.pushForce = Constants.HeroDefaultPushForce;
			      AppRoot.Instance.HeroRobot.RobotControllerComponent.pushForce = Constants.RobotDefaultPushForce;
			      AppRoot.Instance.SpeachSystemModel.TriggerSpeachComponent.UnPause();
			    }
			    
				mState = value;
			}
		}
		
		get
		{
			return mState;
		}
	}
	#endregion
	
	#region Fields
	public GameObject activatingGameObject;
	public string disableGameObjectName;
	
	public TriggerHorror.EState mState = TriggerHorror.EState.Idle;

	/// <summary>
	/// These defaults of 1 apply only until Start reads the actual intensities.
	/// </summary>
	private float mInitialSpotLightIntensity = 1.0f;
	private float mInitialDirectLightIntensity = 1.0f;
	private float mInitialMusicVolume = 1.0f;
	#endregion
	
	#region Enums
	public enum EState
	{
		Idle,
		EnterHorror,
		Horror,
		ExitHorror,
	}
	#endregion
	
	#region Methods
	protected override void Start()
	{
		base.Start();
		
		mInitialSpotLightIntensity = AppRoot.Instance.HeroRobot.Spotlight.intensity;
		mInitialDirectLightIntensity = AppRoot.Instance.HeroRobot.DirectedLight.intensity;
		mInitialMusicVolume = AppRoot.Instance.MusicModel.Volume;
	} 
	
	public override void TriggerPointEnter(GameObject sender, Collider other)
	{
		// Colliders whose names are not in activatorNames are ignored.
		if(!activatorNames.Contains(other.name))
			return;

		if(sender.name == gameObjectName)
		{
			EnterAction(sender);
			
			if(isOnceFire)
			{
				sender.collider.enabled = false;
			}
		}
		else if(sender.name == disableGameObjectName)
		{
			if(isOnceFire)
			{
				sender.collider.enabled = false;
			}
			State = EState.ExitHorror;
			
			// The toggle has no state check, so entering twice and exiting leaves the object in
			// whichever state the toggle count gives.
			activatingGameObject.SetActive(!activatingGameObject.activeSelf);
		}
	}
	
	public override void EnterAction(GameObject sender)
	{
		base.EnterAction(sender);
		State = EState.EnterHorror;
		
		activatingGameObject.SetActive(!activatingGameObject.activeSelf);
	}
	
	protected override void TimeActivated()
	{
		base.TimeActivated();
		
		if(!mTimerFired)
		{
			EnterAction(null);
			mTimerFired = true;
		}
	}
	
	protected override void GameUpdate()
	{
		base.GameUpdate();
		
		if(State == EState.EnterHorror)
		{
			// Lerp covers HorrorLightSpeed × deltaTime of the remaining gap each frame. For
			// example, a factor of 0.04 closes 4% per frame.
			AppRoot.Instance.HeroRobot.Spotlight.intensity = Mathf.Lerp(
				AppRoot.Instance.HeroRobot.Spotlight.intensity,
				mInitialSpotLightIntensity,
				Constants.HorrorLightSpeed * Time.deltaTime);
			AppRoot.Instance.HeroRobot.DirectedLight.intensity = Mathf.Lerp(
				AppRoot.Instance.HeroRobot.DirectedLight.intensity,
				mInitialDirectLightIntensity,
				Constants.HorrorLightSpeed * Time.deltaTime);
			
		}
		else if(State == EState.ExitHorror)
		{
			AppRoot.Instance.HeroRobot.Spotlight.intensity = Mathf.Lerp(
				AppRoot.Instance.HeroRobot.Spotlight.intensity,
				mInitialSpotLightIntensity,
				Constants.HorrorLightSpeed * Time.deltaTime);
			AppRoot.Instance.HeroRobot.DirectedLight.intensity = Mathf.Lerp(
				AppRoot.Instance.HeroRobot.DirectedLight.intensity,
				mInitialDirectLightIntensity,
				Constants.HorrorLightSpeed * Time.deltaTime);
				
			// A once-only trigger removes itself once both lights are back within 0.01 of their
			// initial levels; the lerp alone stalls just short of them.
			if(Mathf.Abs(AppRoot.Instance.HeroRobot.Spotlight.intensity - mInitialSpotLightIntensity) < 0.01f &&
				Mathf.Abs(AppRoot.Instance.HeroRobot.DirectedLight.intensity - mInitialDirectLightIntensity) < 0.01f)
			{
				if(isOnceFire)
				{
					// A non-once trigger stays in ExitHorror and keeps lerping at the target.
					Destroy(gameObject);
				}
			}
		}
	}
	#endregion
}
