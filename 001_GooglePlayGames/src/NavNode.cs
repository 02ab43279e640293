/*
 * A stop on the meta-world camera path. It unlocks once, live with effects and a save key, or
 * silently when restored from the save, and hides its arrows in cinematic mode. Written by issue
 * "Walk the meta world".
 */
using UnityEngine;

public class NavNode : MonoBehaviour
{
    public bool disableHomeCheckpoint;

    public void DoUnlock(bool live)
    {
        throw new System.NotImplementedException("NavNode.DoUnlock: written by issue \"Walk the meta world\"");
    }

    public void NotifyCinematicMode(bool active)
    {
        throw new System.NotImplementedException("NavNode.NotifyCinematicMode: written by issue \"Walk the meta world\"");
    }
}
