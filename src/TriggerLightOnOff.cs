/*
 * Spawns enterEffect at this trigger's position and turns the robot's projector off on entry. Exit
 * turns the projector back on. Timed activation enters once, so it switches the projector off
 * without a matching exit.
 */
using UnityEngine;

public class TriggerLightOnOff : TriggerBase 
{

    public GameObject enterEffect;

    public override void EnterAction(GameObject sender)
    {
        base.EnterAction(sender);

        // Each entry creates a new instance, and this class keeps no reference to it.
        Instantiate(enterEffect, transform.position, Quaternion.identity);
        AppRoot.Instance.HeroRobot.RobotControllerComponent.TurnProjector(false);
    }
    
    public override void ExitAction(GameObject sender)
    {
        base.ExitAction(sender);
        AppRoot.Instance.HeroRobot.RobotControllerComponent.TurnProjector(true);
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
