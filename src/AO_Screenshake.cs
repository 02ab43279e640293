/*
 * Shakes the camera through the CameraShake found on or under the camera singleton, by shakeAmount
 * degrees for shakeDuration seconds, and waits out that duration before it finishes.
 */
using UnityEngine;
using System.Collections;

public class AO_Screenshake : ActionObject
{
    [Tooltip("Shake rotation magnitude in degrees.")]
    public float shakeAmount = 5.0f;
    [Tooltip("Shake duration")]
    public float shakeDuration = 3.0f;

    public AO_Screenshake() : base()
    {
    }

    public override IEnumerator Execute(ActionObject.ActionObjectExecuteContext context)
    {
        CameraShake cameraShake = MetaWorldCamera.Instance().GetComponentInChildren<CameraShake>();
        cameraShake.ShakeCamera(shakeAmount, shakeDuration);
        yield return new WaitForSeconds(shakeDuration);
    }

    public override bool CanRunAsync()
    {
        return true;
    }
}
