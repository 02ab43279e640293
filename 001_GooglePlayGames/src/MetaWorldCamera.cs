/*
 * The meta-world camera rig. It travels between NavNodes, and on top of that runs a
 * priority-ordered set of timed, blended camera overrides (CameraOverrideParms / Instance), with
 * events when an override starts, starts blending out and ends, and when the camera moves.
 * Instance() is null when the scene has no rig. The camera itself is written by issue "Walk the
 * meta world".
 */
using UnityEngine;

public class MetaWorldCamera : MonoBehaviour
{
    static MetaWorldCamera instance;

    public Camera myCamera;
    public ScreenFadeManager colorOverlayManager;
    public NavNode targetNode;

    public event System.Action onCameraMoved;
    public event System.Action onCameraMovedFinished;
    public event CameraOverrideEvent OnCameraOverrideStarted;
    public event CameraOverrideEvent OnCameraOverrideBlendOutStart;
    public event CameraOverrideEvent OnCameraOverrideEnded;

    public static MetaWorldCamera Instance()
    {
        if (!instance)
        {
            instance = FindObjectOfType<MetaWorldCamera>();
        }
        return instance;
    }

    public bool IsDoingBlend
    {
        get { throw new System.NotImplementedException("MetaWorldCamera.IsDoingBlend: written by issue \"Walk the meta world\""); }
    }

    public CameraOverrideTrigger ActiveCameraTrigger
    {
        get { throw new System.NotImplementedException("MetaWorldCamera.ActiveCameraTrigger: written by issue \"Walk the meta world\""); }
    }

    public CameraOverrideInstance AddCameraOverride(CameraOverrideParms parms, Transform target, System.Action onFinished = null, CameraOverrideTrigger owner = null)
    {
        throw new System.NotImplementedException("MetaWorldCamera.AddCameraOverride: written by issue \"Walk the meta world\"");
    }

    public void EndCameraOverride(CameraOverrideParms parms)
    {
        throw new System.NotImplementedException("MetaWorldCamera.EndCameraOverride: written by issue \"Walk the meta world\"");
    }

    public void EndCameraOverrideByID(string overrideID)
    {
        throw new System.NotImplementedException("MetaWorldCamera.EndCameraOverrideByID: written by issue \"Walk the meta world\"");
    }

    public CameraOverrideInstance GetActiveOverride()
    {
        throw new System.NotImplementedException("MetaWorldCamera.GetActiveOverride: written by issue \"Walk the meta world\"");
    }

    public void ExitCameraTrigger()
    {
        throw new System.NotImplementedException("MetaWorldCamera.ExitCameraTrigger: written by issue \"Walk the meta world\"");
    }

    public void DeactivateAllOverrideTriggers()
    {
        throw new System.NotImplementedException("MetaWorldCamera.DeactivateAllOverrideTriggers: written by issue \"Walk the meta world\"");
    }

    public void AssignNewTargetNode(NavNodeConnection connection)
    {
        throw new System.NotImplementedException("MetaWorldCamera.AssignNewTargetNode: written by issue \"Walk the meta world\"");
    }

    public void ForceSetTargetNode(NavNode node, float blendTime)
    {
        throw new System.NotImplementedException("MetaWorldCamera.ForceSetTargetNode: written by issue \"Walk the meta world\"");
    }

    public void EnableBlur(bool enable)
    {
        throw new System.NotImplementedException("MetaWorldCamera.EnableBlur: written by issue \"Walk the meta world\"");
    }
}
