/*
 * A free-flying camera rig driven by Rewired player 0 through the "ScreenshotCam" map. Toggle
 * builds the rig at the world camera's pose, reparents that camera under it and calls Init. Init
 * stores the singleton, swaps input maps from "Default" to "ScreenshotCam" and sets the shared
 * m_Enabled flag. Toggling again reactivates the world camera object and destroys the rig, whose
 * OnDestroy clears the flag and swaps the maps back. Each LateUpdate smooths look input, moves and
 * turns the rig in FreeMovement mode, and eases the field of view toward a zoom target.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class CinematicCamera : MonoBehaviour
{
    public enum CinematicMode
    {
        FreeMovement,
        FocusObject,
        CinematicModeCount
    }

    public float maxVelocity = 5f;
    public float acceleration = 10f;
    public float drag = 2f;
    public float FOVMin = 5f;
    public float lookSmoothing = .75f;
    public float m_MaxLookAhead = 3f;

    float m_LookSpeed = 60f;
    float m_FOVMax = 60f;

    private static CinematicCamera instance;
    /// <summary>
    /// Static so Toggle can tell which way to go without an instance; Init sets it, StaticReset and
    /// OnDestroy clear it.
    /// </summary>
    public static bool m_Enabled;

    Transform m_CameraPositionRoot;
    Camera m_Camera;
    /// <summary>
    /// Null until Init runs, which keeps LateUpdate and OnDestroy from touching input before then.
    /// </summary>
    Rewired.Player m_RewiredPlayer;
    Vector3 m_Velocity;
    float m_TargetFOV;
    Vector2 m_LastLookDelta;

    Vector2 m_ThisFrameRelativeAngles;

    float m_MsgTimeout;

    CinematicMode m_CameraMode; 


    public static CinematicCamera Instance()
    {
        return instance;
    }

    public static void StaticReset()
    {
        m_Enabled = false;
    }

    public void Init()
    {
        instance = this;
        m_Camera = GetComponentInChildren<Camera>();
        m_CameraPositionRoot = transform;
        m_RewiredPlayer = Rewired.ReInput.players.GetPlayer(0);
        m_RewiredPlayer.controllers.maps.SetMapsEnabled(true, "ScreenshotCam");
        m_RewiredPlayer.controllers.maps.SetMapsEnabled(false, "Default");

        SetMode(CinematicMode.FreeMovement);
        m_Enabled = true;
    }

    void LateUpdate()
    {
        if (m_RewiredPlayer == null)
        {
            return;
        }
        Vector2 lookDelta = new Vector2(m_RewiredPlayer.GetAxis("CamLookHorizontal"), -m_RewiredPlayer.GetAxis("CamLookVertical"));
        // Exponential smoothing: with lookSmoothing 0.75, a step from 0 to 1 gives 0.25, then
        // 0.4375, then about 0.58. The smoothed value is stored before the deadzone, so small
        // values keep decaying.
        lookDelta = m_LastLookDelta * lookSmoothing + lookDelta * (1 - lookSmoothing);
        m_LastLookDelta = lookDelta;
        if (lookDelta.magnitude < .1F) //  deadzone
        {
            lookDelta = Vector2.zero;
        }

        Vector2 moveInput = new Vector2(m_RewiredPlayer.GetAxis("CamMoveHorizontal"), m_RewiredPlayer.GetAxis("CamMoveVertical"));
        // Any non-zero move input becomes unit length, so a partly pushed stick accelerates as
        // fast as a full one and diagonals are not faster.
        if (moveInput.magnitude > 0f)
        {
            moveInput.Normalize();
        }

        float moveUpDown = m_RewiredPlayer.GetAxis("CamMoveUpDown") * .5f;
        // Positive zoom narrows the field of view, at 500 degrees per second per unit of raw axis.
        float fovDelta = -m_RewiredPlayer.GetAxisRaw("CamZoom") * 500f * Time.deltaTime;
        switch (m_CameraMode)
        {
            case CinematicMode.FreeMovement:
                {
                    UpdateMove(moveInput, moveUpDown);        
                    
                    UpdateLook(transform, lookDelta);
                }
                break;
            case CinematicMode.FocusObject:
                break;
        }

        // The target is only one frame's delta past the current FOV, clamped to FOVMin..60. The
        // lerp then moves a deltaTime fraction of that gap. At 60 fps a held zoom steps about
        // 8.3/60 ≈ 0.14 degrees per frame, about 8.3 degrees per second.
        m_TargetFOV = Mathf.Clamp(m_Camera.fieldOfView + fovDelta, FOVMin, m_FOVMax);
        float lerpMod = 1f;
        
        m_Camera.fieldOfView = Mathf.Lerp(m_Camera.fieldOfView, m_TargetFOV, Time.deltaTime * lerpMod);
    }

    void UpdateMove(Vector2 moveInput, float moveUpDown)
    {
        // Forward is flattened to the ground plane so pitch does not change forward speed; the
        // ±65/45 pitch clamp keeps it from collapsing to zero. Strafe and up/down use the rig's
        // own right and up axes.
        Vector3 localforward = transform.forward;
        localforward.y = 0f;
        localforward.Normalize();
        Vector3 forward = moveInput.y * localforward;
        Vector3 right = moveInput.x * transform.right;

        Vector3 thisFrameInput = forward + right + moveUpDown * transform.up;
        // Acceleration is added first, speed is capped at maxVelocity, then drag scales velocity
        // by 1 - dt·drag, about 0.967 per frame at 60 fps with drag 2.
        m_Velocity += thisFrameInput * acceleration * Time.deltaTime;
        if (m_Velocity.magnitude > maxVelocity)
        {
            m_Velocity = m_Velocity.normalized * maxVelocity;
        }

        m_Velocity *= 1f - (Time.deltaTime * drag);

        transform.position += m_Velocity * Time.deltaTime;
    }

    /// <summary>
    /// Wraps an angle into -180..180, for example 350 becomes -10. eulerAngles reports 0..360, so
    /// without this a slight upward pitch of 330 would be clamped to the 65 limit.
    /// </summary>
    public static float ClampAngles180(float angle)
    {
        while (angle > 180)
        {
            angle -= 360;
        }
        while (angle < -180)
        {
            angle += 360;
        } 

        return angle;        
    }

    void UpdateLook(Transform lookTransform, Vector2 lookInput)
    {
        lookInput *= m_LookSpeed * Time.deltaTime;
        Vector3 rotation = lookTransform.rotation.eulerAngles;
        float oldX = rotation.x;
        // The vertical look axis was negated when read, so pushing up lowers the pitch angle and
        // tilts the view up.
        float newX = ClampAngles180(oldX + lookInput.y);
        float newY = rotation.y + lookInput.x;

        float clampedXMin = -45f;
        float clampedXMax = 65f;
        // Pitch is kept between -45 and 65 degrees, yaw is unbounded, and roll is always reset to
        // zero.
        newX = Mathf.Clamp(newX, clampedXMin, clampedXMax);

        lookTransform.rotation = Quaternion.Euler(newX, newY, 0);
    }

    /// <summary>
    /// Scales input by 5 to 45 degrees depending on where the FOV sits between FOVMin and 60; at
    /// the midpoint 32.5 it is 25. It eases a relative offset toward that input and sets the child
    /// camera's world rotation to the root's angles plus the offset.
    /// </summary>
    void UpdateLook_RelativeToTarget(Vector2 lookInput)
    {
        float fovNormalized = (m_Camera.fieldOfView - FOVMin) / (m_FOVMax - FOVMin);
        float camFOVPowerGrowth = Mathf.Lerp(5f, 45f,fovNormalized);

        lookInput *= camFOVPowerGrowth; // degrees

        Transform cameraRoot = transform;
        Transform camera = m_Camera.transform;

        Vector3 rotation = cameraRoot.rotation.eulerAngles;
        float oldX = rotation.x;

        Vector3 thisFrameLook = new Vector2(lookInput.x, lookInput.y);
        // The Vector3.Lerp result is stored in a Vector2, so only its x and y are kept.
        m_ThisFrameRelativeAngles = Vector3.Lerp(m_ThisFrameRelativeAngles, thisFrameLook, Time.deltaTime * 2.5f);

        float newX = ClampAngles180(oldX + m_ThisFrameRelativeAngles.y);
        float newY = rotation.y + m_ThisFrameRelativeAngles.x;

        Vector2 desiredAngles = new Vector2(newY, newX);
        Quaternion desiredLookRotation = Quaternion.Euler(desiredAngles.y, desiredAngles.x, 0);
        camera.rotation = desiredLookRotation;
    }

    public void SetMode(CinematicMode newMode)
    {
        m_CameraMode = newMode;
        switch (newMode) {
            case CinematicMode.FreeMovement:
                break;
            case CinematicMode.FocusObject:
                break;
        }
        // OnGUI shows the mode label for 2 seconds after each mode change.
        m_MsgTimeout = Time.time + 2f;

    }
    public void OnGUI()
    {
        if (Time.time < m_MsgTimeout)
        {
            GUILayout.Label("Mode: " + m_CameraMode);

        }
    }

    void OnDestroy()
    {
        m_Enabled = false;
        // The maps are restored only if Init ran and fetched the player.
        if (m_RewiredPlayer != null)
        {
            m_RewiredPlayer.controllers.maps.SetMapsEnabled(false, "ScreenshotCam");
            m_RewiredPlayer.controllers.maps.SetMapsEnabled(true, "Default");
        }
    }

    public static void Toggle()
    {
        if (m_Enabled) // was on turn off
        {
            MetaWorldCamera.Instance().gameObject.SetActive(true);
            Destroy(Instance().gameObject);
        }
        else
        {
            // Instantiate something
            Transform camRoot = MetaWorldCamera.Instance().myCamera.transform;
            GameObject camContainer = new GameObject("cinematicCam");
            instance = camContainer.AddComponent<CinematicCamera>();
            instance.transform.SetPositionAndRotation(camRoot.position, camRoot.rotation);

            // reparent the old
            camRoot.SetParent(instance.transform, true);

            // new
            instance.Init();
        }

    }

}
