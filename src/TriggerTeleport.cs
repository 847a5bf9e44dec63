/*
 * Changes level on entry according to mode. Previous loads the current build index minus one, Jump
 * loads jumpLevel plus one, and Next hands over to LevelComplete. Timed activation does this once.
 */
using UnityEngine;

public class TriggerTeleport : TriggerBase
{
    public enum EMode
    {
        Previous,
        Jump,
        Next
    }
    public EMode mode;
    public int jumpLevel;

    public override void EnterAction(GameObject sender)
    {
        base.EnterAction(sender);
        Debug.Log("Enter Action");
        if(mode == EMode.Previous)
        {
            AppRoot.Instance.LoadLevel(Application.loadedLevel - 1);
        }
        else if(mode == EMode.Jump)
        {
            // Because of the +1 offset, a jumpLevel of 2 passes 3 to LoadLevel.
            AppRoot.Instance.LoadLevel(jumpLevel+1);
        }
        else if (mode == EMode.Next)
        {
            AppRoot.Instance.LevelComplete();
        }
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
