/*
 * Poisons whatever enters the point named gameObjectName. The hero dies through EnterAction, the
 * robot is set to NoEnergy, and other names in activatorNames pass with no effect. Timed
 * activation kills the main hero whenever one exists.
 */
using UnityEngine;
using System.Linq;

public class TriggerPoison : TriggerBase 
{

    public override void EnterAction(GameObject sender)
    {
        base.EnterAction(sender);
        Debug.Log(sender);
        AppRoot.Instance.MainHero.Die();
    }

    public override void TriggerPointEnter(GameObject sender, Collider other)
    {
        if(!activatorNames.Contains(other.name))
        {
            return;
        }
        else
        {
            if (sender.name == gameObjectName)
            {
                if (other.name == "Hero")
                {
                    EnterAction(sender);
                }
                else if (other.name == "Robot")
                {
                    AppRoot.Instance.HeroRobot.State = RobotController.EState.NoEnergy;
                }
                
                if (isOnceFire)
                {
                    // With isOnceFire set, disabling the point's collider stops its trigger
                    // callbacks after the first listed activator arrives.
                    sender.collider.enabled = false;
                }
            }
        }
    }

    protected override void TimeActivated()
    {
        base.TimeActivated();
        if (AppRoot.Instance.MainHero != null)
        {
            EnterAction(null);
        }
    }
}
