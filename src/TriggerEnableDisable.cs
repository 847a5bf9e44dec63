/*
 * Toggles go's active state on entry. When ExitActionGO is set, it toggles it again on exit. Each
 * toggle can also play this object's AudioSource. Timed activation performs a single entry.
 */
using UnityEngine;

public class TriggerEnableDisable : TriggerBase 
{

    public GameObject go;
    public bool ExitActionGO;
    public bool soundOn;

    public override void EnterAction(GameObject sender)
    {
        if (soundOn)
        {
            audio.Play();
        }
        base.EnterAction(sender);
        go.SetActive(!go.activeSelf);
    }

    public override void ExitAction(GameObject sender)
    {
        base.ExitAction(sender);
        if (ExitActionGO)
        {
            go.SetActive(!go.activeSelf);
            if (soundOn)
            {
                audio.Play();
            }
        }
    }

    protected override void TimeActivated()
    {
        base.TimeActivated();
        // mTimerFired lets repeated timed calls run EnterAction only once while the flag stays
        // true.
        if(!mTimerFired)
        {
            EnterAction(null);
            mTimerFired = true;
        }
    }
}
