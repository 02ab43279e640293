using UnityEngine;

[System.Serializable]
public class CameraOverrideParms
{
    public float overrideTime;  // How much time to hold the override for.  -1 means infinite time, and will only have its blend timer activated on a manual end.
    public float blendInTime;   // The amount of time to takd to blend the camera in.
    public float blendOutTime;
    public string overrideID;   // Some id for this override, for external systems to use.

    public bool orientToTargetTransform;
    public Vector3 rotationOffset;
    public float FOVOverride;
    public float distanceOverride;

    public int priority;

    [Tooltip("If true, action object lists that are waiting for this override to end, will continue when blend-out motion starts.")]
    public bool asyncrounousBlendOut = true;

    public Vector2 cameraSpaceOffset = Vector2.zero;
    public bool doFadeInsteadOfMove = false;

    public bool activateCinematicMode = true;
    public Color fadeColor = Color.black;
}

[System.Serializable]
public class CameraOverrideInstance
{
    public static int MAGIC_OVERRIDE_ENDED_NUM = -999; // a lot of times, we don't want to use a boolean, or anything like that...just a nice
                                // textual constant in the call to GetMostMaterialOverride

    // How much blend-in time is left on this override, in seconds...this is decremented.
    public float blendInTimeLeft;
    public float blendOutTimeLeft;
    
    // If blendInTimeLeft and blendOutTimeLeft are 0, but there are still hold seconds left, it means we're 
    // just holding at the camera-override target.
    public float overrideTimeLeft;
    public bool isBlendingInOrOut;

    public CameraOverrideParms parms;
    public Transform targetTransform;
    public Vector3 targetLocation;

    public bool heldAFrame;

    // lerp FROM these, TO the values that we read from the targetTransform at runtime.
    public Vector3 startLocation;
    public Quaternion startRotation;
    public float startFOV;
    // since we split on XY, and Z for setting worldspace and boardspace positions, store that stuff here.
    public Vector3 startCameraSpaceOffset;

    // The override has a time-limit, and is present in the internal list of overrides.
    public bool finishedOverride;

    // A callback that the AOL system uses to know when an override has ended, on to it 
    // the next part of an AOL system that's waiting for the CameraOverride to end, e.g. a CameraOverride can block the next aol executing
    // and the code that runs after it won't execute until this override superceded it.
    public System.Action onOverrideFinished;

    public CameraOverrideTrigger triggerOwner;
}
