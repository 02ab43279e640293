/*
 * Shakes the camera it sits on, in the MetaWorldCamera rig: random turns of its local rotation
 * that shrink from the given degrees to none over the duration.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    float degrees;
    float duration;
    float timeLeft;

    public void ShakeCamera(float rotationDegrees, float duration)
    {
        degrees = rotationDegrees;
        this.duration = timeLeft = duration;
    }

    void LateUpdate()
    {
        if (timeLeft <= 0f)
        {
            return;
        }
        timeLeft -= Time.deltaTime;
        float d = timeLeft > 0f ? degrees * timeLeft / duration : 0f;
        transform.localRotation = Quaternion.Euler(Random.Range(-d, d), Random.Range(-d, d), 0f);
    }
}
