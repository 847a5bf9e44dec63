/*
 * Plays translated lines in a TextMesh, one character at a time, and loops them. Each position
 * starts a fixed shift below its target character and counts up one code per delay until it
 * matches. A finished line is held for a delay before the next line starts, and the last line
 * wraps back to the first. GameUpdate moves between ShowingText and WaitDisplayingLine, and the
 * State setter resets the timer and counters.
 */
using UnityEngine;

public class Tooltip : BaseBehaviour 
{
	#region Properties
	/// <summary>
	/// Assigning the current state again does nothing. Because mState starts as Idle, the first
	/// ShowingText assignment does reset mDisplayingChar.
	/// </summary>
	public Tooltip.EState State
	{
		set
		{
			if(value != mState)
			{
				if(value == EState.ShowingText)
				{
	                mTimer = 0.0f;
					mDisplayingChar = 1;
				}
				else if(value == EState.Idle)
				{
					mTimer = 0.0f;

					mTextMesh.text = string.Empty;
				}
				else if(value == EState.WaitDisplayingLine)
				{
					mTimer = 0.0f;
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
	public string[] description;
	/// <summary>
	/// Untranslated source strings, copied at Start because SetLanguage overwrites description with
	/// translations.
	/// </summary>
	private string[] descriptionKeys;
	private float mTimer;
	private TextMesh mTextMesh;
	private int mCurrentTextIndex;
	private Tooltip.EState mState = Tooltip.EState.Idle;
	private int mCurrentCharIndex = Constants.SubtitlesStartASCIIcode;
	/// <summary>
	/// One-based position of the character being rolled; every character before it is already
	/// fixed.
	/// </summary>
	private int mDisplayingChar;
	#endregion
	
	#region Enums
	public enum EState 
	{
        ShowingText,
		WaitDisplayingLine,
		Idle,
	}
	#endregion
	
	#region Methods
	protected override void Start()
    {
        base.Start();
		
		descriptionKeys = new string[description.Length];
		for(int i = 0; i < description.Length; i++)
		{
			descriptionKeys[i] = description[i];
		}
        mTextMesh = FindComponentInTree(typeof(TextMesh), "Text") as TextMesh;
        mTextMesh.renderer.sortingOrder = Constants.SubtitlesOrder;
		
		AppRoot.Instance.OnHumanIteract += HandleOnHumanIteract;
		SetLanguage();
		StartTextProccessing();
	}
	
	protected void SetLanguage()
	{
		for(int i = 0; i < description.Length; i++)
		{
			description[i] = AppRoot.Instance.GetTranslatedString(descriptionKeys[i]);
		}
	}
	
	private void HandleOnHumanIteract(object source, HumanIteractionArgs e)
	{
		if(e.Iteraction == HumanIteractionArgs.EIteractions.ChangeLanguage)
		{
			SetLanguage();
			// A line still rolling starts again from its first character in the new language.
			if(State == EState.ShowingText)
			{
				mDisplayingChar = 1;
				// The timer is left as it is, so the restarted character steps on the existing
				// delay.
				mCurrentCharIndex = description[mCurrentTextIndex][0] - Constants.SubtitlesASCIIShift;
			}
		}
	}
	
	protected override void GameUpdate()
	{
		base.GameUpdate();

		if(State == EState.ShowingText)
		{
			mTimer += Time.deltaTime;
			
			string text = description[mCurrentTextIndex];
			string printText = text.Substring(0, mDisplayingChar - 1);
			// For a shift of 3 and the line "Hi", the display runs "E", "F", "G", "H", then "Hf",
			// "Hg", "Hh", "Hi".
			char newChar = (char)(mCurrentCharIndex);
			mTextMesh.text = printText + newChar;
			
			if(mTimer > Constants.SubtitlesBetweenCharDelay)
			{
				// The code advances by exactly one per delay and stops only on an exact match with
				// the target character.
				if(newChar == text[mDisplayingChar - 1])
				{
					mDisplayingChar += 1;
					
					if(mDisplayingChar <= text.Length)
					{
						mCurrentCharIndex = text[mDisplayingChar - 1] - Constants.SubtitlesASCIIShift;
					}
				}
				else
				{
					mCurrentCharIndex += 1;
				}
				
				mTimer = 0.0f;
	
				if(mDisplayingChar > text.Length)
				{
					State = EState.WaitDisplayingLine;
				}
			}
		}
		else if(State == EState.WaitDisplayingLine)
		{
			mTimer += Time.deltaTime;
			
			if(mTimer > Constants.SubtitlesBetweenLineDelay)
			{
				mCurrentTextIndex += 1;
				// The ShowingText setter below changes this zero to 1.
				mDisplayingChar = 0;
				if(mCurrentTextIndex > description.Length - 1)
				{
                    StartTextProccessing();
				}
				else
				{
					string text = description[mCurrentTextIndex];
					mCurrentCharIndex = text[0] - Constants.SubtitlesASCIIShift;
					State = EState.ShowingText;
				}
			}
		}
    }
	
	public void StartTextProccessing()
	{
        mCurrentTextIndex = 0;
		// description needs at least one line, and each line at least one character, because index
		// 0 is read.
		string text = description[mCurrentTextIndex];
        mCurrentCharIndex = text[0] - Constants.SubtitlesASCIIShift;
        State = EState.ShowingText;
	}
	#endregion
}
