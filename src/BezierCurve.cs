using UnityEngine;

public class BezierCurve : MonoBehaviour 
{
    /*
     * Quadratic Bezier: one control point between the two ends.
     * With a=p0, b=p1, c=p2 and t a distance along the curve:
     *
     * ab = lerp(a,b,t)
     * bc = lerp(b,c,t)
     * final = lerp(ab, bc, t)
     */
	public static Vector3 GetPoint (Vector3 p0, Vector3 p1, Vector3 p2, float t) {
		return Vector3.Lerp(Vector3.Lerp(p0, p1, t), Vector3.Lerp(p1, p2, t), t);
	}
}
