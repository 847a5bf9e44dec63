/*
 * Shows queued robot log lines one at a time on a TextMesh. AddLog enqueues a line, and GameUpdate
 * cycles through Idle, FadeIn, Show and FadeOut. It translates the queue head when fading in
 * starts and dequeues it once it has fully faded out. The head stays queued while it is visible,
 * so a non-zero Count after the dequeue means another line is waiting. GameUpdate never leaves
 * Display, and entering it forces full colour. All progress pauses while the main hero is dead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RobotLogSystem : BaseBehaviour {

    public enum EState
    {
        Idle,
        FadeIn,
        Show,
        FadeOut,
        Display
    }

    public EState mState;
    Queue<RobotLog> mLogs;
    TextMesh mTextMesh;
    float mTimer;

    protected void Start()
    {
        mLogs = new Queue<RobotLog>();
        mTextMesh = GetComponent(typeof(TextMesh)) as TextMesh;

        // Sets the draw order so the log text sorts with the subtitles layer order.
        renderer.sortingOrder = Constants.SubtitlesOrder;
    }

    protected override void GameUpdate()
    {
        base.GameUpdate();
        if (AppRoot.Instance.MainHero.MoveState == HeroMoveStates.Dead)
        {
            return;
        }

        if (State == EState.FadeIn)
        {
            // MoveTowards treats the colour as a 4-vector and moves it by at most speed times
            // deltaTime per frame. It lands exactly on the target, which lets the equality check
            // below succeed.
            mTextMesh.color = Vector4.MoveTowards(mTextMesh.color, Constants.SubtitlesFadeInColor, Constants.SubtitlesFadeInOutSpeed * Time.deltaTime);
            if (mTextMesh.color == Constants.SubtitlesFadeInColor)
            {
                State = EState.Show;
            }
        }
        else if (State == EState.Show)
        {
            mTimer += Time.deltaTime;
            // The State setter resets mTimer when Show is left, so each line gets the full delay.
            if (mTimer > Constants.SubtitlesBetweenLineDelay)
            {
                State = EState.FadeOut;
            }
        }
        else if (State == EState.FadeOut)
        {
            mTextMesh.color = Vector4.MoveTowards(mTextMesh.color, Constants.SubtitlesFadeOutColor, Constants.SubtitlesFadeInOutSpeed * Time.deltaTime);
            if (mTextMesh.color == Constants.SubtitlesFadeOutColor)
            {
                // Removes the line that just faded out; the new head, if any, is shown next.
                mLogs.Dequeue();
                if (mLogs.Count > 0)
                {
                    // ToArray()[0] reads the new head without removing it, which keeps it queued
                    // for the dequeue after its fade-out.
                    mTextMesh.text = AppRoot.Instance.GetTranslatedString(mLogs.ToArray()[0].subtitle);
                    State = EState.FadeIn;
                }
                else
                {
                    State = EState.Idle;
                }
            }
        }
        else if (State == EState.Idle)
        {
            // Waits here until AddLog supplies a line.
            if (mLogs.Count > 0)
            {
                mTextMesh.text = AppRoot.Instance.GetTranslatedString(mLogs.ToArray()[0].subtitle);
                State = EState.FadeIn;
            }
        }
    }

    public void AddLog(string logMessage)
    {
        RobotLog log;
        // RobotLog must be a struct, because its field is assigned on an unconstructed local
        // before the local is used.
        log.subtitle = logMessage;
        
        mLogs.Enqueue(log);
    }

    public EState State
    {
        get
        {
            return mState;
        }
        set
        {
            // Runs on any assignment while the state is Show, which includes the Show to FadeOut
            // step. This zeroes the delay for the next line.
            if (State == EState.Show)
            {
                mTimer = 0.0f;
            }

            // Display jumps straight to full colour and drops the queued head if it was fading in,
            // showing or fading out.
            if (value == EState.Display)
            {
                if (State == EState.FadeIn || State == EState.Show || State == EState.FadeOut)
                {
                    if (mLogs.Count > 0)
                    {
                        mLogs.Dequeue();
                    }
                }

                mTextMesh.color = Constants.SubtitlesFadeInColor;
            }

            mState = value;
            
        }
    }

    public string Text
    {
        get
        {
            return mTextMesh.text;
        }
        set
        {
            mTextMesh.text = value;
        }
    }
}
