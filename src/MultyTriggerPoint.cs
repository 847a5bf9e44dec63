/*
 * Forwards each Unity trigger and collision callback on this object to every ITriggerable
 * component that FindComponentsInParent returns. It passes its own GameObject as the sender, so
 * receivers can tell which point fired. The receiver list is built once in Start from the parent's
 * name, so this object needs a parent transform.
 */
using UnityEngine;

public class MultyTriggerPoint : BaseBehaviour 
{
    private Component[] mTriggerables;

    protected override void Start()
    {
        base.Start();
        // The foreach casts below require every returned component to be an ITriggerable.
        // Otherwise the cast throws on the first callback.
        mTriggerables = FindComponentsInParent(typeof(ITriggerable), transform.parent.name);
    }

    void OnTriggerEnter(Collider other)
    {
        foreach (ITriggerable component in mTriggerables)
        {
            component.TriggerPointEnter(gameObject, other);
        }
    }

    void OnTriggerStay(Collider other)
    {
        foreach (ITriggerable component in mTriggerables)
            {
                component.TriggerPointStay(gameObject, other);
            }
    }

    void OnTriggerExit(Collider other)
    {
        foreach (ITriggerable component in mTriggerables)
        {
            component.TriggerPointExit(gameObject, other);
        }
    }
    
    /// <summary>
    /// The collision callbacks arrive only through a non-trigger collider, while the trigger
    /// callbacks above need a trigger collider.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        foreach (ITriggerable component in mTriggerables)
        {
            component.TriggerPointOnCollisionEnter(gameObject, collision);
        }
    }

    void OnCollisionStay(Collision collision)
    {
        foreach (ITriggerable component in mTriggerables)
        {
            component.TriggerPointOnCollisionStay(gameObject, collision);
        }
    }

    void OnCollisionExit(Collision collision)
    {
        foreach (ITriggerable component in mTriggerables)
        {
            component.TriggerPointOnCollisionExit(gameObject, collision);
        }
    }
}
