/*
 * Evaluates a cubic Bezier curve through four control points, clamping t to the range 0 to 1.
 */
using UnityEngine;

public class Bezier : MonoBehaviour {

	public static Vector3 GetPoint (
		Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t) {
		t = Mathf.Clamp01(t);
		float oneMinusT = 1f - t;
		return
			oneMinusT * oneMinusT * oneMinusT * p0 +
			3f * oneMinusT * oneMinusT * t * p1 +
			3f * oneMinusT * t * t * p2 +
			t * t * t * p3;
	}
}
