// Stand-in for the rope asset: the rope's root object; its links are the children carrying joints.
using UnityEngine;

public class UltimateRope : MonoBehaviour
{
    /// <summary>What a rope break carries to the OnBreak receivers.</summary>
    public class RopeBreakEventInfo
    {
    }

    /// <summary>Broadcasts "OnBreak" to the rope's objects after a link's joint broke.</summary>
    internal void NotifyLinkBreak()
    {
        RopeBreakEventInfo info = new RopeBreakEventInfo();
        gameObject.BroadcastMessage("OnBreak", info, SendMessageOptions.DontRequireReceiver);
    }
}
