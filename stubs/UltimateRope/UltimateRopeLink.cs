// Stand-in for the rope asset: one link of a rope, a child of the rope object with a ConfigurableJoint.
using UnityEngine;

public class UltimateRopeLink : MonoBehaviour
{
    void OnJointBreak(float breakForce)
    {
        for (Transform ancestor = transform.parent; ancestor != null; ancestor = ancestor.parent)
        {
            UltimateRope rope = (UltimateRope)ancestor.GetComponent(typeof(UltimateRope));
            if (rope != null)
            {
                rope.NotifyLinkBreak();
                return;
            }
        }
    }
}
