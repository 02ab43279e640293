/*
 * Shakes the camera it sits under, in the MetaWorldCamera rig. Written by issue "Walk the meta
 * world".
 */
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    public void ShakeCamera(float rotationDegrees, float duration)
    {
        throw new System.NotImplementedException("CameraShake.ShakeCamera: written by issue \"Walk the meta world\"");
    }
}
