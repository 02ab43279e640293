/*
 * Turns a creature's head and spine towards a point, by effect from 0 (not at all) to 1 (fully).
 * GuideCreature sets target and effect and switches it on and off. The bending is written by issue
 * "Run every scripted action".
 */
using UnityEngine;

public class HeadLookController : MonoBehaviour
{
    public Vector3 target;
    public float effect;
}
