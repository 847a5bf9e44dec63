/*
 * Gives level triggers a template that subclasses override. The three TriggerPoint enter, stay and
 * exit methods filter each physics message through IsActivator and then call the matching virtual
 * action, whose base bodies are empty. The collision messages get no such filter, and they and
 * TimeActivated do nothing until overridden.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// A level trigger. Its trigger points (children with MultyTriggerPoint) pass their physics
/// messages here; a listed activator at the gameObjectName point runs the actions. With a delay
/// above 0, TimeActivated runs every delay seconds from Start.
/// </summary>
public class TriggerBase : BaseBehaviour, ITriggerable
{
    public string[] activatorNames = new string[] { "Hero" };
    public string gameObjectName;
    public bool isOnceFire;
    public float delay;

    protected bool mTimerFired;

    protected override void Start()
    {
        base.Start();

        if (delay > 0)
        {
            // The timer finds the method by its name string, so a subclass override still runs,
            // but renaming TimeActivated would stop the timer.
            InvokeRepeating("TimeActivated", delay, delay);
        }
    }

    public virtual void EnterAction(GameObject sender)
    {
    }

    public virtual void StayAction(GameObject sender)
    {
    }

    public virtual void ExitAction(GameObject sender)
    {
    }

    protected virtual void TimeActivated()
    {
    }

    private bool IsActivator(GameObject sender, Collider other)
    {
        // Both names must match. For example, with activatorNames {"Hero"} and gameObjectName
        // "Door", the hero entering the point named "Door" fires, but the hero at another point,
        // or another object at "Door", does not.
        return activatorNames.Contains(other.name) && sender.name == gameObjectName;
    }

    public virtual void TriggerPointEnter(GameObject sender, Collider other)
    {
        if (IsActivator(sender, other))
        {
            EnterAction(sender);

            if (isOnceFire)
            {
                // Turning off this point's collider stops its later enter and stay messages, so a
                // once-fire point acts a single time, while the trigger's other points keep
                // working.
                sender.collider.enabled = false;
            }
        }
    }

    public virtual void TriggerPointStay(GameObject sender, Collider other)
    {
        if (IsActivator(sender, other))
        {
            StayAction(sender);
        }
    }

    public virtual void TriggerPointExit(GameObject sender, Collider other)
    {
        if (IsActivator(sender, other))
        {
            ExitAction(sender);
        }
    }

    public virtual void TriggerPointOnCollisionEnter(GameObject sender, Collision collision)
    {
    }

    public virtual void TriggerPointOnCollisionStay(GameObject sender, Collision collision)
    {
    }

    public virtual void TriggerPointOnCollisionExit(GameObject sender, Collision collision)
    {
    }
}
