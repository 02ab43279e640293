/*
 * The meta-world camera rig. It travels between NavNodes, and on top of that runs a
 * priority-ordered set of timed, blended camera overrides (CameraOverrideParms / Instance), with
 * events when an override starts, starts blending out and ends, and when the camera moves.
 * Instance() is null when the scene has no rig. Each frame the rig takes the pose of its node (or
 * of the way there), then blends each override over it, lowest priority first, the newest last
 * among equals. An override blends in, holds (overrideTime; zero or less holds until ended), then
 * blends out.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MetaWorldCamera : MonoBehaviour
{
    static MetaWorldCamera instance;

    public Camera myCamera;
    public ScreenFadeManager colorOverlayManager;
    public NavNode targetNode;
    public float travelTime = 2f;   // seconds from node to node along an arrow
    public Behaviour blurEffect;

    public event System.Action onCameraMoved = delegate { };
    public event System.Action onCameraMovedFinished = delegate { };
    public event CameraOverrideEvent OnCameraOverrideStarted = delegate { };
    public event CameraOverrideEvent OnCameraOverrideBlendOutStart = delegate { };
    public event CameraOverrideEvent OnCameraOverrideEnded = delegate { };

    List<CameraOverrideInstance> overrides = new List<CameraOverrideInstance>();
    Vector3 basePosition;
    Quaternion baseRotation;
    float baseFOV;
    Vector3 fromPosition;
    Quaternion fromRotation;
    float travelLength;
    float travelLeft;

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
        get { return travelLeft > 0f || overrides.Exists(o => o.isBlendingInOrOut); }
    }

    // The trigger of the override in effect (GetActiveOverride).
    public CameraOverrideTrigger ActiveCameraTrigger
    {
        get
        {
            CameraOverrideInstance o = GetActiveOverride();
            return o != null ? o.triggerOwner : null;
        }
    }

    void OnEnable()
    {
        // Back from the free camera (CinematicCamera), which held myCamera.
        myCamera.transform.SetParent(transform, false);
    }

    void Start()
    {
        baseFOV = myCamera.fieldOfView;
        Arrive();
    }

    public CameraOverrideInstance AddCameraOverride(CameraOverrideParms parms, Transform target, System.Action onFinished = null, CameraOverrideTrigger owner = null)
    {
        if (parms.activateCinematicMode)
        {
            CinematicMode.SetActive(true);
        }
        CameraOverrideInstance o = new CameraOverrideInstance
        {
            parms = parms,
            targetTransform = target,
            onOverrideFinished = onFinished,
            triggerOwner = owner,
            blendInTimeLeft = parms.blendInTime,
            blendOutTimeLeft = parms.blendOutTime,
            overrideTimeLeft = parms.overrideTime > 0f ? parms.overrideTime : float.PositiveInfinity,
            isBlendingInOrOut = parms.blendInTime > 0f
        };
        if (parms.doFadeInsteadOfMove)
        {
            Fade(parms.fadeColor, parms.blendInTime);
        }
        overrides.Add(o);
        OnCameraOverrideStarted(o);
        return o;
    }

    public void EndCameraOverride(CameraOverrideParms parms)
    {
        EndWhere(o => o.parms == parms);
    }

    public void EndCameraOverrideByID(string overrideID)
    {
        EndWhere(o => o.parms.overrideID == overrideID);
    }

    // The highest priority override that is not blending out; the newest wins a tie.
    public CameraOverrideInstance GetActiveOverride()
    {
        CameraOverrideInstance active = null;
        foreach (CameraOverrideInstance o in overrides)
        {
            if (o.overrideTimeLeft > 0f && (active == null || o.parms.priority >= active.parms.priority))
            {
                active = o;
            }
        }
        return active;
    }

    public void ExitCameraTrigger()
    {
        CameraOverrideTrigger trigger = ActiveCameraTrigger;
        if (trigger)
        {
            EndWhere(o => o.triggerOwner == trigger);
        }
    }

    public void DeactivateAllOverrideTriggers()
    {
        EndWhere(o => o.triggerOwner != null);
    }

    public void AssignNewTargetNode(NavNodeConnection connection)
    {
        ForceSetTargetNode(connection.targetNode, travelTime);
    }

    public void ForceSetTargetNode(NavNode node, float blendTime)
    {
        if (targetNode.pointOfInterest)
        {
            targetNode.pointOfInterest.OnLostFocus();
        }
        targetNode = node;
        fromPosition = basePosition;
        fromRotation = baseRotation;
        travelLength = travelLeft = blendTime;
        NavNode.RefreshAllArrows();
        if (node.pointOfInterest)
        {
            node.pointOfInterest.OnCameraApproaching();
        }
        onCameraMoved();
        if (blendTime <= 0f)
        {
            Arrive();
        }
    }

    public void EnableBlur(bool enable)
    {
        blurEffect.enabled = enable;
    }

    void Arrive()
    {
        travelLeft = 0f;
        basePosition = targetNode.transform.position;
        baseRotation = targetNode.transform.rotation;
        targetNode.NotifyCameraArrived();
        if (targetNode.pointOfInterest)
        {
            targetNode.pointOfInterest.OnGainedFocus();
        }
        onCameraMovedFinished();
    }

    void LateUpdate()
    {
        if (myCamera.transform.parent != transform)
        {
            // The free camera (CinematicCamera) has taken myCamera; its Toggle turns this rig back on.
            gameObject.SetActive(false);
            return;
        }
        if (travelLeft > 0f)
        {
            travelLeft -= Time.deltaTime;
            if (travelLeft <= 0f)
            {
                Arrive();
            }
            else
            {
                float k = Mathf.SmoothStep(0f, 1f, 1f - travelLeft / travelLength);
                basePosition = Vector3.Lerp(fromPosition, targetNode.transform.position, k);
                baseRotation = Quaternion.Slerp(fromRotation, targetNode.transform.rotation, k);
            }
        }

        Vector3 position = basePosition;
        Quaternion rotation = baseRotation;
        float fov = baseFOV;
        foreach (CameraOverrideInstance o in overrides.OrderBy(i => i.parms.priority).ToArray())
        {
            // An override counts its time from the frame after the one it was added in.
            if (o.heldAFrame)
            {
                Tick(o, Time.deltaTime);
            }
            o.heldAFrame = true;
            if (o.finishedOverride)
            {
                continue;
            }
            CameraOverrideParms p = o.parms;
            float weight = Weight(o);
            if (o.targetTransform)
            {
                Quaternion look = (p.orientToTargetTransform ? o.targetTransform.rotation : rotation) * Quaternion.Euler(p.rotationOffset);
                o.targetLocation = o.targetTransform.position - look * Vector3.forward * p.distanceOverride + look * (Vector3)p.cameraSpaceOffset;
                rotation = Quaternion.Slerp(rotation, look, weight);
            }
            position = Vector3.Lerp(position, o.targetLocation, weight);
            if (p.FOVOverride > 0f)
            {
                fov = Mathf.Lerp(fov, p.FOVOverride, weight);
            }
        }
        transform.SetPositionAndRotation(position, rotation);
        myCamera.fieldOfView = fov;
    }

    static float Weight(CameraOverrideInstance o)
    {
        CameraOverrideParms p = o.parms;
        if (p.doFadeInsteadOfMove)
        {
            // The cut happens under the full fade, at the end of the blend in and of the blend out.
            return o.blendInTimeLeft > 0f ? 0f : 1f;
        }
        float w = p.blendInTime > 0f ? 1f - o.blendInTimeLeft / p.blendInTime : 1f;
        if (o.overrideTimeLeft <= 0f && p.blendOutTime > 0f)
        {
            w *= o.blendOutTimeLeft / p.blendOutTime;
        }
        return Mathf.SmoothStep(0f, 1f, w);
    }

    void Tick(CameraOverrideInstance o, float deltaTime)
    {
        if (o.overrideTimeLeft <= 0f)
        {
            o.blendOutTimeLeft -= deltaTime;
            if (o.blendOutTimeLeft <= 0f)
            {
                Finish(o);
            }
        }
        else if (o.blendInTimeLeft > 0f)
        {
            o.blendInTimeLeft = Mathf.Max(0f, o.blendInTimeLeft - deltaTime);
            o.isBlendingInOrOut = o.blendInTimeLeft > 0f;
        }
        else if (o.overrideTimeLeft > deltaTime)
        {
            o.overrideTimeLeft -= deltaTime;
        }
        else
        {
            BeginBlendOut(o);
        }
    }

    void EndWhere(System.Predicate<CameraOverrideInstance> match)
    {
        foreach (CameraOverrideInstance o in overrides.FindAll(match))
        {
            BeginBlendOut(o);
        }
    }

    void BeginBlendOut(CameraOverrideInstance o)
    {
        if (o.overrideTimeLeft <= 0f)
        {
            return;
        }
        o.overrideTimeLeft = CameraOverrideInstance.MAGIC_OVERRIDE_ENDED_NUM;
        o.isBlendingInOrOut = true;
        if (o.parms.doFadeInsteadOfMove)
        {
            Fade(o.parms.fadeColor, o.parms.blendOutTime);
        }
        // Those waiting on an asynchronous blend out go on now, the others when it has ended.
        if (o.parms.asyncrounousBlendOut && o.onOverrideFinished != null)
        {
            o.onOverrideFinished();
        }
        OnCameraOverrideBlendOutStart(o);
        if (o.blendOutTimeLeft <= 0f)
        {
            Finish(o);
        }
    }

    void Finish(CameraOverrideInstance o)
    {
        if (!overrides.Remove(o))
        {
            return;
        }
        o.blendOutTimeLeft = 0f;
        o.isBlendingInOrOut = false;
        o.finishedOverride = true;
        if (!o.parms.asyncrounousBlendOut && o.onOverrideFinished != null)
        {
            o.onOverrideFinished();
        }
        if (o.parms.activateCinematicMode)
        {
            CinematicMode.SetActive(false);
        }
        OnCameraOverrideEnded(o);
    }

    // Full colour after time, then clear again over the same time.
    void Fade(Color color, float time)
    {
        colorOverlayManager.AddScreenFade(new ScreenFadeParms { color = color, blendInTime = time, duration = time, blendOutTime = time });
    }
}
