/*
 * Plays the hero's voice lines with subtitles. Story lines from trigger entries, robot pickups and
 * the death count go through a FIFO queue and play in order. When idle, a random line may play,
 * chosen by weights. GameUpdate runs the state machine by comparing the speaking AudioSource's
 * clip and its isPlaying flag. Pause and UnPause let an outside caller hold back queued lines: the
 * current clip finishes, and mExitPauseState records which state resumes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TriggerSpeach : BaseBehaviour, ITriggerable
{
	#region Properties
	public TriggerSpeach.EState State
	{
		get { return mState; }
		set
		{
			mState = value;
		}
	}
	#endregion

	#region Fields
	public TriggerSpeach.EState mState = TriggerSpeach.EState.Idle;
	/// <summary>
	/// speaches, triggerNames, isOnceSpeachesPlay and speachSubtitles are parallel arrays that
	/// share one index.
	/// </summary>
	public AudioClip[ ]	speaches;
	public string[ ] activatorNames = new string[] { "Hero" };
	public string[ ] triggerNames;
	public bool[ ] isOnceSpeachesPlay;
	public string[ ] speachSubtitles;
	public AudioClip[ ] randomSpeaches;
	/// <summary>
	/// Relative weights, one per entry of randomSpeaches and randomSpeachSubtitles. They do not
	/// need to sum to 1.
	/// </summary>
	public float[ ] randomSpeachProbabilites;
	public string[ ] randomSpeachSubtitles;
	public float randomSpeachProbability = 1f;
	private Queue<AudioSubtitles> mStorySpeaches;
	private int mPreviousRandomSpeachIndex = -1;
	public AudioClip[ ] thresureSound;
	public string[ ] thresureSubtitles;
	public AudioClip[ ] deathSound;
	public string[ ] deathSubtitles;
	public int[ ] deathCounts;
	public AudioClip defenderSound;
	public string defenderSubtitles;
	public AudioClip harpoonSound;
	public string harpoonSubtitles;
	public AudioClip lightSound;
	public string lightSubtitles;
	
	private float mRandomSpeachProbabilityTimer;
	private bool mIsPause;
	/// <summary>
	/// The state UnPause restores. Pause sets it to Idle, and any queued line sets it to
	/// PlayStorySpeach.
	/// </summary>
	private TriggerSpeach.EState mExitPauseState;
	#endregion
	
	#region Enums
	public enum EState
	{
		Idle,
		PlayStorySpeach,
		PlayRandomSpeach,
		Pause,
	}
	#endregion

	#region UnityMethods
		
	protected void Start()
	{
		mStorySpeaches = new Queue<AudioSubtitles>();
		
		for(int i = 0; i < speachSubtitles.Length; i++)
		{
			// Turns the literal two-character sequence backslash-n from the inspector into a real
			// line break.
			speachSubtitles[i] = speachSubtitles[i].Replace("\\n", "\n");
		}
		for(int i = 0; i < randomSpeachSubtitles.Length; i++)
		{
			randomSpeachSubtitles[i] = randomSpeachSubtitles[i].Replace("\\n", "\n");
		}
		AppRoot.Instance.MainHero.Subtitles.renderer.sortingOrder = Constants.SubtitlesOrder;
		AppRoot.Instance.HeroRobot.RobotControllerComponent.OnAction += HandleOnRobotAction;
		
		int gameOverCount = PlayerPrefs.GetInt(Constants.GameOver, 0);
		// Only the first deathCounts entry equal to the stored game-over count queues its line.
		for(int i = 0; i < deathCounts.Length; i++)
		{
		    if(gameOverCount == deathCounts[i])
		    {
				AddSpeach(deathSound[i], deathSubtitles[i]);
				break;
			}
		}
	}
	#endregion
	
	#region EventHandling
	private void HandleOnRobotAction(object source, GameActionArgs e)
	{
		if(AppRoot.Instance.MainHero.MoveState == HeroMoveStates.Dead)
			return;
		
		if(e.Info == "Pick" && e.go.tag == "Thresure")
		{
			// The pick count is one-based, so the first treasure picked uses index 0.
			int index = AppRoot.Instance.SceneThresures.ThresuresWasPicked - 1;
			AddSpeach(thresureSound[index], thresureSubtitles[index]);
		}
		
		if(e.Info == "Pick")
		{
		  if(e.go.name == "UpgradeDefender")
		  {
		    AddSpeach(defenderSound, defenderSubtitles);
		  }
		  else if(e.go.name == "UpgradeGarpoon")
		  {
		    AddSpeach(harpoonSound, harpoonSubtitles);
		  }
		  else if(e.go.name == "UpgradeProjector")
		  {
		    AddSpeach(lightSound, lightSubtitles);
		  }
		}
	}
	#endregion
	
	#region Methods
	public virtual void TriggerPointEnter(GameObject sender, Collider other)
	{
		if(!activatorNames.Contains(other.name) || AppRoot.Instance.MainHero.MoveState == HeroMoveStates.Dead)
			return;

		EnterAction(sender);
	}

	public virtual void TriggerPointStay(GameObject sender, Collider other)
	{
	}
	
	public virtual void TriggerPointExit(GameObject sender, Collider other)
	{
	}

	public virtual void TriggerPointOnCollisionEnter(GameObject sender, Collision collision) 
	{
	}

	public virtual void TriggerPointOnCollisionStay(GameObject sender, Collision collision) 
	{
	}

	public virtual void TriggerPointOnCollisionExit(GameObject sender, Collision collision) 
	{
	}
    
	public void EnterAction(GameObject sender)
	{
		// Index -1 means the sender has no line, and the method does nothing.
		int triggerIndex = Array.IndexOf(triggerNames, sender.name);

		if(triggerIndex >= 0)
		{
			if(isOnceSpeachesPlay[triggerIndex])
			{
				// A once-only trigger object is destroyed so it cannot queue its line again.
				UnityEngine.Object.Destroy(sender);
			}
			
			AudioSubtitles audioSubtitles;
			audioSubtitles.audioClip = speaches[triggerIndex];
			audioSubtitles.subtitle = speachSubtitles[triggerIndex];
			mStorySpeaches.Enqueue(audioSubtitles);
			if(!mIsPause)
			{
				State = EState.PlayStorySpeach;
			}
			else
			{
				mExitPauseState = EState.PlayStorySpeach;
			}
		}
	}
	
	protected override void GameUpdate()
	{
		base.GameUpdate();
		
		if(AppRoot.Instance.MainHero.MoveState == HeroMoveStates.Dead)
			return;

		if(State == EState.PlayStorySpeach || State == EState.PlayRandomSpeach)
		{
			if(AppRoot.Instance.SubtitlesEnabled)
				AppRoot.Instance.MainHero.Subtitles.color = Vector4.MoveTowards(
					AppRoot.Instance.MainHero.Subtitles.color, Constants.SubtitlesFadeInColor,
					Constants.SubtitlesFadeInOutSpeed * Time.deltaTime);
		}

		if(State == EState.PlayStorySpeach && mStorySpeaches.Count > 0)
		{
			// The head of the queue starts only when its clip differs from the current one. After
			// that this check fails until the clip finishes and is dequeued.
			if(AppRoot.Instance.MainHero.Speach.clip != mStorySpeaches.ToArray()[0].audioClip)
			{
				AppRoot.Instance.MainHero.Subtitles.text = AppRoot.Instance.GetTranslatedString(mStorySpeaches.ToArray()[0].subtitle);
				AppRoot.Instance.MainHero.Speach.clip = mStorySpeaches.ToArray()[0].audioClip;
				AppRoot.Instance.MainHero.Speach.Play();
				State = EState.PlayStorySpeach;
			}
		}
		else if(State == EState.Idle)
		{
			if(mIsPause)
			{
				State = EState.Pause;
				return;
			}

			if(AppRoot.Instance.SubtitlesEnabled)
				AppRoot.Instance.MainHero.Subtitles.color = Vector4.MoveTowards(
					AppRoot.Instance.MainHero.Subtitles.color,
					Constants.SubtitlesFadeOutColor, Constants.SubtitlesFadeInOutSpeed * Time.deltaTime);
			
			// The timer keeps growing past the period until a roll either plays a line or fails.
			mRandomSpeachProbabilityTimer += Time.deltaTime;

			if(mRandomSpeachProbabilityTimer > Constants.SpeachRandomProbabilityTimerPeriod)
			{
				float choise = UnityEngine.Random.value;
				
				if(choise <= randomSpeachProbability)
				{
					// Cumulative weights. For [0.5, 0.3, 0.2] they become [0.5, 0.8, 1.0], so rand
					// 0.6 falls in [0.5, 0.8) and picks index 1. Any value below 0.5 keeps index
					// 0. randomSpeachProbabilites must not be empty.
					float[] probabilites = new float[randomSpeachProbabilites.Length];
					probabilites[0] = randomSpeachProbabilites[0];
					for(int i = 1; i < probabilites.Length; i++)
					{
						probabilites[i] = randomSpeachProbabilites[i] + probabilites[i - 1];
					}
					
					float rand = UnityEngine.Random.Range(0.0f, probabilites[probabilites.Length - 1]);
					
					int speachIndex = 0;
					
					for(int i = 1; i < probabilites.Length; i++)
					{
						if(rand >= probabilites[i - 1] && rand < probabilites[i])
						{
							speachIndex = i;
							break;
						}
					}
					
					if(speachIndex != mPreviousRandomSpeachIndex)
					{
						mPreviousRandomSpeachIndex = speachIndex;
					}
					else
					{
						// A repeat of the previous line returns without resetting the timer, so a
						// new pick is tried on the next frame.
						return;
					}

					AppRoot.Instance.MainHero.Speach.clip = randomSpeaches[speachIndex];
					AppRoot.Instance.MainHero.Subtitles.text = AppRoot.Instance.GetTranslatedString(randomSpeachSubtitles[speachIndex]);
					AppRoot.Instance.MainHero.Speach.Play();
					
					State = EState.PlayRandomSpeach;
				}
				else
				{
					// A failed roll waits a full period before the next try.
					mRandomSpeachProbabilityTimer = 0.0f;
				}
			}
		}
		else if(State == EState.Pause)
		{
			if(AppRoot.Instance.SubtitlesEnabled)
			AppRoot.Instance.MainHero.Subtitles.color = Vector4.MoveTowards(
				AppRoot.Instance.MainHero.Subtitles.color,
				Constants.SubtitlesFadeOutColor, Constants.SubtitlesFadeInOutSpeed * Time.deltaTime);
		}
		
		if(State == EState.PlayRandomSpeach && !AppRoot.Instance.MainHero.Speach.isPlaying)
		{
			State = EState.Idle;
			mRandomSpeachProbabilityTimer = 0.0f;				
		}
		
		if(State == EState.PlayStorySpeach && !AppRoot.Instance.MainHero.Speach.isPlaying)
		{
			mStorySpeaches.Dequeue();
					
			if(mStorySpeaches.Count == 0)
			{
				mRandomSpeachProbabilityTimer = 0.0f;
				State = EState.Idle;
				// Clearing the clip lets the next queued entry start even if it uses the same
				// clip.
				AppRoot.Instance.MainHero.Speach.clip = null;
			}
			else if(mIsPause)
			{
				// The rest of the queue waits for UnPause.
				State = EState.Pause;
				mExitPauseState = EState.PlayStorySpeach;
			}
		}
	}
	#endregion
	
	/// <summary>
	/// The current clip keeps playing. Queued lines are held back once it ends.
	/// </summary>
	public void Pause()
	{
		mIsPause = true;
		mExitPauseState = EState.Idle;
	}
	
	public void UnPause()
	{
		mIsPause = false;
		State = mExitPauseState;
	}
	
	public void AddSpeach(AudioClip audioClip, string subtitle)
	{
		AudioSubtitles audioSubtitles;
		audioSubtitles.audioClip = audioClip;
		audioSubtitles.subtitle = subtitle;
		mStorySpeaches.Enqueue(audioSubtitles);
		if(!mIsPause)
		{
			State = EState.PlayStorySpeach;
		}
		else
		{
			mExitPauseState = EState.PlayStorySpeach;
		}
	}
}
