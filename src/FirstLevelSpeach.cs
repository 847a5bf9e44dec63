/*
 * Drives a chain of timed spoken hints for the first level. GameUpdate advances EState on a timer
 * and queues clip and subtitle pairs on the speech system. The robot's action event moves to
 * PickedBattery when the robot picks up the object named RobotBattery. Indexes 0 to 3 of
 * audioClips and subtitles pair up with the four hints, so both arrays need at least four entries.
 * Nothing advances while the main hero is dead.
 */
using UnityEngine;

public class FirstLevelSpeach : BaseBehaviour 
{
    public enum EState
    {
        PickUnchargedRobot,
        ISawBatteryNear,
        ItIsUsefullWithoutBattery,
        PickedBattery,
        PickedThresure,
    }

    public EState mState;
    public AudioClip[] audioClips;
    public string[] subtitles;
    
    /// <summary>
    /// Seconds to wait in each timed state before its hint plays. For example, with iSawBatteryNear
    /// at 15, the first hint plays on the first frame where mTimer passes 15.
    /// </summary>
    public float iSawBatteryNear = 15.0f;
    public float itIsUsefullWithoutBattery = 20.0f;
    public float needToFindThresure = 15.0f;

    float mTimer;

    protected void Start()
    {
        // Hooks the robot's action event so that Pick events on the battery can move the sequence
        // forward.
        AppRoot.Instance.HeroRobot.RobotControllerComponent.OnAction += HandleOnRobotAction;
    }

    void HandleOnRobotAction (object source, GameActionArgs e)
    {
        if (AppRoot.Instance.MainHero.MoveState == HeroMoveStates.Dead)
        {
            return;
        }

        if (e.Info == "Pick" && e.go.name == "RobotBattery")
        {
            AppRoot.Instance.SpeachSystemModel.TriggerSpeachComponent.AddSpeach(audioClips[2], subtitles[2]);
            if (AppRoot.Instance.SceneThresures.Count > 0)
            {
                State = EState.PickedThresure;
            }
            State = EState.PickedBattery;
            // Restarting the timer here makes needToFindThresure count from the moment of the
            // pickup.
            mTimer = 0.0f;
        }
    }
    
    protected override void GameUpdate()
    {
        base.GameUpdate();
        if (AppRoot.Instance.MainHero.MoveState == HeroMoveStates.Dead)
        {
            return;
        }

        // Only the three timed states accumulate time. ItIsUsefullWithoutBattery and
        // PickedThresure have no branch, so no further hint plays from them.
        if (State == EState.PickUnchargedRobot)
        {
            mTimer += Time.deltaTime;

            if (mTimer > iSawBatteryNear)
            {
                AppRoot.Instance.SpeachSystemModel.TriggerSpeachComponent.AddSpeach(audioClips[0], subtitles[0]);
                State = EState.ISawBatteryNear;
                mTimer = 0.0f;
            }
        }
        else if (State == EState.ISawBatteryNear)
        {
            mTimer += Time.deltaTime;

            if(mTimer > itIsUsefullWithoutBattery)
            {
                AppRoot.Instance.SpeachSystemModel.TriggerSpeachComponent.AddSpeach(audioClips[1], subtitles[1]);
                State = EState.ItIsUsefullWithoutBattery;
            }
        }
        else if (State == EState.PickedBattery)
        {
            mTimer += Time.deltaTime;

            if (mTimer > needToFindThresure)
            {
                AppRoot.Instance.SpeachSystemModel.TriggerSpeachComponent.AddSpeach(audioClips[3], subtitles[3]);
                State = EState.PickedThresure;
            }
        }
    }

    public EState State
    {
        get
        {
            return mState;
        }
        set
        {
            mState = value;
        }
    }

}
