/*
 * Holds timing, priority, a target transform and a local-space offset for head-look.
 */
using UnityEngine;

public class HeadlookOverride {

    public float timePassed;
    public float totalTime;
    public int priority;
    public Transform target;
	public Vector3 targetOffsetLocalSpace;


}
