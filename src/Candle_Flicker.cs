/*
 * Makes a light flicker by easing its intensity and world position toward random targets,
 * re-picked every 0.4 to 0.8 seconds around the values captured in Start.
 */
using UnityEngine;

public class Candle_Flicker : MonoBehaviour {

    Light myLight;
    float defaultLightIntensity;
    Vector3 defaultPosition;
    float targetIntensity;
    Vector3 targetPosition;
    float nextUpdateTime;

	// Use this for initialization
	void Start () {
        myLight = GetComponent<Light>();
        defaultLightIntensity = myLight.intensity;
        defaultPosition = transform.position;
        targetPosition = defaultPosition;
	}
	
	// Update is called once per frame
	void Update () {
        if (myLight.intensity != targetIntensity)
        {
            // The lerp factor is deltaTime, so each frame closes that fraction of the gap, about
            // 1.7% at 60 fps; position uses five times that rate.
            myLight.intensity = Mathf.Lerp(myLight.intensity, targetIntensity, Time.deltaTime * 1f);
        }

        if (targetPosition != transform.position)
        {
            transform.position = Vector3.Lerp(transform.position, targetPosition, Time.deltaTime * 5f);
        }

        // nextUpdateTime starts at 0, so the first Update already picks real targets.
        if (Time.time > nextUpdateTime)
        {
            nextUpdateTime = Time.time + Random.Range(0.4f, 0.8f);
            // Intensity targets stay within ±0.5 of the starting intensity, and position targets
            // within ±0.02 on each axis of the starting position.
            targetIntensity = defaultLightIntensity + Random.Range(-0.5f, 0.5f);
            float posivariance = 0.02f;
            targetPosition = defaultPosition + new Vector3(Random.Range(-posivariance, posivariance)
                                                            , Random.Range(-posivariance, posivariance)
                                                            , Random.Range(-posivariance, posivariance));
        }


	}
}
