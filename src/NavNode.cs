/*
 * A stop on the meta-world camera path. It unlocks once, live with effects and a save key, or
 * silently when restored from the save, and hides its arrows in cinematic mode. The save key is
 * the scene name followed by the node's name, read back when the node starts. Each connection's
 * MetaArrow is hidden while the node it leads to is locked, shown without highlight at nodes the
 * camera is not at, and highlighted at the camera's node while it leads to a node unlocked live
 * that the camera has not reached since.
 */
using System.Collections.Generic;
using UnityEngine;

public class NavNode : MonoBehaviour
{
    public bool unlocked;
    public bool disableHomeCheckpoint;
    public PointOfInterest pointOfInterest;
    public List<NavNodeConnection> connections = new List<NavNodeConnection>();

    bool reached = true;
    bool cinematicMode;

    void Awake()
    {
        GlobalSceneState.GetInstance().m_AllNavNodes.Add(this);
    }

    void Start()
    {
        foreach (NavNodeConnection connection in connections)
        {
            connection.arrow.Init(connection);
        }
        if (SaveGame.GetInt(SaveKey(), 0) == 1)
        {
            DoUnlock(false);
        }
        RefreshArrows();
    }

    void OnDestroy()
    {
        if (GlobalSceneState.HasInstance())
        {
            GlobalSceneState.GetInstance().m_AllNavNodes.Remove(this);
        }
    }

    string SaveKey()
    {
        return gameObject.scene.name + gameObject.name;
    }

    public void DoUnlock(bool live)
    {
        if (live)
        {
            SaveGame.SetInt(SaveKey(), 1);
            reached = reached && unlocked;
        }
        unlocked = true;
        RefreshAllArrows();
    }

    public void NotifyCinematicMode(bool active)
    {
        cinematicMode = active;
        RefreshArrows();
    }

    public void NotifyCameraArrived()
    {
        reached = true;
        RefreshAllArrows();
    }

    public static void RefreshAllArrows()
    {
        foreach (NavNode node in GlobalSceneState.GetInstance().m_AllNavNodes)
        {
            node.RefreshArrows();
        }
    }

    void RefreshArrows()
    {
        MetaWorldCamera camera = MetaWorldCamera.Instance();
        bool current = camera && camera.targetNode == this;
        foreach (NavNodeConnection connection in connections)
        {
            NavNode to = connection.targetNode;
            MetaArrow.ArrowState state = MetaArrow.ArrowState.LockedAndHidden;
            if (to.unlocked && !cinematicMode)
            {
                state = !current ? MetaArrow.ArrowState.NotCurrentNode : to.reached ? MetaArrow.ArrowState.Unlocked_Completed : MetaArrow.ArrowState.Unlocked_NotCompleted;
            }
            connection.arrow.SetState(state, !to.reached);
        }
    }
}
