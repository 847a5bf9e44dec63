/*
 * Toggles the object in gos selected by the current controller type, on entry and again on exit.
 * gos must therefore be ordered by that enum's values.
 */
using UnityEngine;

public class TriggerEnableDisableControll : TriggerBase 
{

    public GameObject[] gos;

    public override void EnterAction(GameObject sender)
    {
        base.EnterAction(sender);
        // The enum value is used as an index. For example, value 1 toggles gos[1], and a value
        // past the array's end throws.
        gos[(int)AppRoot.Instance.ControllerType].SetActive(!gos[(int)AppRoot.Instance.ControllerType].activeSelf);
    }

    public override void ExitAction(GameObject sender)
    {
        base.ExitAction(sender);
        gos[(int)AppRoot.Instance.ControllerType].SetActive(!gos[(int)AppRoot.Instance.ControllerType].activeSelf);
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
}
