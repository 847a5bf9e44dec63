// Stand-in for the rope asset: the rope's root object; its links are the children carrying joints.
using UnityEngine;

public class UltimateRope : MonoBehaviour
{
    /// <summary>What a rope break carries to the OnBreak receivers.</summary>
    public class RopeBreakEventInfo
    {
        public UltimateRope rope;
        public GameObject link;
    }

    /// <summary>Broadcasts "OnBreak" to the rope's objects after a link's joint broke.</summary>
    internal void NotifyLinkBreak(GameObject link)
    {
        RopeBreakEventInfo info = new RopeBreakEventInfo();
        info.rope = this;
        info.link = link;
        gameObject.BroadcastMessage("OnBreak", info, SendMessageOptions.DontRequireReceiver);
    }
}
