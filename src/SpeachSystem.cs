/*
 * Awake finds the scene object named SpeachSystem, and TriggerSpeachComponent fetches its
 * TriggerSpeach on every access. Unlike the other wrappers, a missing object is not logged.
 */
using UnityEngine;

public class SpeachSystem
{
    private GameObject mSpeachGo;

    public GameObject gameObject
    {
        get
        {
            return mSpeachGo;
        }
    }

    public TriggerSpeach TriggerSpeachComponent
    {
        get
        {
            return gameObject.GetComponent(typeof(TriggerSpeach)) as TriggerSpeach;
        }
    }

    public void Awake()
    {
        mSpeachGo = GameObject.Find("SpeachSystem");
    }
}
