/*
 * A reference-counted global cinematic mode. Each activation raises the count and at once notifies
 * the UI manager, visible game boards and all nav nodes, then deactivates camera override
 * triggers. Each deactivation lowers the count, never below zero, and defers the off notification
 * by two frames on a coroutine hosted by GardenGame. The notification is sent only if the count is
 * still zero then, so a quick off-then-on does not flash the UI.
 */
using System.Collections;
using UnityEngine;

public class CinematicMode : MonoBehaviour
{
    static int activeCount = 0;

    static bool hudHidden = false;

    public static bool IsActive
    {
        get
        {
            return activeCount > 0;
        }
    }

    public static bool IsActiveHUDHidden
    {
        get
        {
            // hudHidden holds only the most recent activation's hideHUD argument.
            return activeCount > 0 && hudHidden;
        }
    }

    public static void StaticReset()
    {
        activeCount = 0;
        hudHidden = false;
    }


    public static void SetActive(bool active, bool hideHUD=true)
    {
        if(active){
            ++activeCount;
        } else {
            // Extra deactivations clamp at zero instead of going negative, so the next activation
            // still turns the mode on.
            activeCount = Mathf.Max(0, activeCount-1);
        }
        
        if(active){
            hudHidden = hideHUD;
            SetActive_Internal(true, hideHUD);
        } else {
            GardenGame.Instance().StartCoroutine(DelayedDeactivate());
        }
    }

    static void SetActive_Internal(bool active, bool hideHUD)
    {
        UIManager.Instance().SetCinematicModeActive(active, hideHUD);

        // For any PointOfInterest_GameBoard objects that are visible update their play button visibility

        // PointOfInterest_GameBoard::UpdatePlayButtonVisibility
        PointOfInterest_GameBoard[] boards = GameObject.FindObjectsOfType<PointOfInterest_GameBoard>();
        foreach (var board in boards)
        {
            board.UpdatePlayButtonVisibility();
        }

        // Notify our nav nodes
        foreach (var navNode in GlobalSceneState.GetInstance().m_AllNavNodes)
        {
            navNode.NotifyCinematicMode(active);
        }

        if (active)
        {
            MetaWorldCamera.Instance().DeactivateAllOverrideTriggers();
        }
    }

    static IEnumerator DelayedDeactivate()
    {
        // The two-frame wait lets a re-activation in that window cancel the off notification.
        yield return null;
        yield return null;
        if (activeCount <= 0)
        {
            SetActive_Internal(false, false);
        }
    }


}
