/*
 * Holds per-chain settings for bending a run of joints from firstTransform to lastTransform toward
 * a look target, plus per-joint weights for joints that should not follow. Both classes are
 * serializable so Unity shows them in the Inspector.
 */
using UnityEngine;

// Adjustment class for bending segments

[System.Serializable]
public class BendingSegment
{
	public Transform firstTransform;    // first transform in the bending hierarchy

	public Transform lastTransform; // last transform in the bending hierarchy

	public float bendingMultiplier = 0.6f; // Determines the level of bending to be applied

	public float maxAngleDifference = 30f; // Angle limit in degrees for the bending segment
	public float maxBendingAngle = 80f; // Bending Limit

	public float responsiveness = 5f; // Speed of the transition between different bend angles

	public float thresholdAngleDifference; // Angle difference where the bending transition starts to occur


	//additional variables that are created and exploited by the script
	internal float  angleH;
	/// <summary>
	/// Being internal rather than public, these fields are not serialized by Unity and only hold
	/// runtime state.
	/// </summary>
	internal float angleV;
	internal Vector3  dirUp ;
	internal Vector3  referenceLookDir;
	internal Vector3  referenceUpDir;
	internal int chainLength;
	internal Quaternion[] origRotations;
}

//class for the joints that are not affected by eyes...
[System.Serializable]
public class NonAffectedJoints : System.Object
{
	public Transform joint;		//joint object
	public float effect;		//effect value: from -1.0 to 1.0
}
