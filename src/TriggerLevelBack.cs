/*
 * On entry, asks AppRoot for a level name based on the saved LevelArrived value, which defaults to
 * 0. It stores that name as the level to load and sets the scene's sub-state to Exiting. Timed
 * activation does this once.
 */
using UnityEngine;

public class TriggerLevelBack : TriggerBase
{
    public override void EnterAction(GameObject sender)
    {
        base.EnterAction(sender);
        int levelArrived = PlayerPrefs.GetInt("LevelArrived", 0);

        AppRoot.Instance.LevelToLoad = AppRoot.Instance.GetRandomLevelName(levelArrived);
        
        AppRoot.Instance.SceneState.State = StateBase.ESubState.Exiting;
    }

    protected override void TimeActivated()
    {
        base.TimeActivated();
        if (!mTimerFired)
        {
            EnterAction(null);
            mTimerFired = true;
        }
    }
}
