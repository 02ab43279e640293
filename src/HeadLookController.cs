/*
 * Turns a creature's head and spine towards a point, by effect from 0 (not at all) to 1 (fully).
 * GuideCreature sets target and effect and switches it on and off. Each BendingSegment is a chain
 * of joints, firstTransform down to lastTransform; after animation has posed them, the chain is
 * bent by a horizontal and a vertical angle towards the target, shared out along its joints. Joints
 * listed as not affected are turned back towards their unbent rotation by their own effect.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeadLookController : MonoBehaviour
{
    public BendingSegment[] segments = new BendingSegment[0];
    public NonAffectedJoints[] nonAffectedJoints = new NonAffectedJoints[0];

    public Vector3 target;
    public float effect = 1.0f;

    Transform[][] chains;
    // Local rotations written by the last bend, to tell our own pose from a freshly animated one.
    Quaternion[][] bentRotations;

    void Start()
    {
        chains = new Transform[segments.Length][];
        bentRotations = new Quaternion[segments.Length][];
        for (int k = 0; k < segments.Length; k++)
        {
            BendingSegment s = segments[k];
            List<Transform> chain = new List<Transform>();
            for (Transform t = s.lastTransform; t != null; t = t.parent)
            {
                chain.Insert(0, t);
                if (t == s.firstTransform)
                {
                    break;
                }
            }

            chains[k] = chain.ToArray();
            bentRotations[k] = new Quaternion[chain.Count];
            s.chainLength = chain.Count;
            s.origRotations = new Quaternion[chain.Count];
            for (int i = 0; i < chain.Count; i++)
            {
                s.origRotations[i] = chain[i].localRotation;
            }
            // the head's forward and up, from the pose it starts in
            s.referenceLookDir = transform.InverseTransformDirection(s.lastTransform.forward);
            s.referenceUpDir = transform.InverseTransformDirection(s.lastTransform.up);
        }
    }

    void OnDisable()
    {
        RestorePose(false);
    }

    void LateUpdate()
    {
        RestorePose(true);

        Quaternion[] unbent = new Quaternion[nonAffectedJoints.Length];
        for (int j = 0; j < nonAffectedJoints.Length; j++)
        {
            unbent[j] = nonAffectedJoints[j].joint.rotation;
        }

        for (int k = 0; k < segments.Length; k++)
        {
            Bend(segments[k], chains[k], bentRotations[k]);
        }

        for (int j = 0; j < nonAffectedJoints.Length; j++)
        {
            Transform joint = nonAffectedJoints[j].joint;
            joint.rotation = Quaternion.SlerpUnclamped(joint.rotation, unbent[j], nonAffectedJoints[j].effect * effect);
        }
    }

    // Puts back the pose from before the last bend where nothing else (an animator) has posed the
    // joints since; otherwise takes their new pose as the one to bend from.
    void RestorePose(bool keepAnimated)
    {
        if (chains == null)
        {
            return;
        }

        for (int k = 0; k < segments.Length; k++)
        {
            for (int i = 0; i < chains[k].Length; i++)
            {
                if (chains[k][i].localRotation == bentRotations[k][i])
                {
                    chains[k][i].localRotation = segments[k].origRotations[i];
                }
                else if (keepAnimated)
                {
                    segments[k].origRotations[i] = chains[k][i].localRotation;
                }
            }
        }
    }

    void Bend(BendingSegment s, Transform[] chain, Quaternion[] bent)
    {
        Vector3 up = s.referenceUpDir;
        Vector3 forward = Vector3.ProjectOnPlane(s.referenceLookDir, up).normalized;
        Vector3 look = transform.InverseTransformDirection(target - s.lastTransform.position);
        Vector3 flat = Vector3.ProjectOnPlane(look, up);

        float wantH = Vector3.Angle(forward, flat) * (Vector3.Dot(up, Vector3.Cross(forward, flat)) < 0.0f ? -1.0f : 1.0f);
        float wantV = Vector3.Angle(flat, look) * (Vector3.Dot(look, up) < 0.0f ? -1.0f : 1.0f);

        s.angleH = Follow(s.angleH, ClampBend(wantH, s), s);
        s.angleV = Follow(s.angleV, ClampBend(wantV, s), s);

        float v = s.angleV * Mathf.Deg2Rad;
        Vector3 dir = Quaternion.AngleAxis(s.angleH, up) * (forward * Mathf.Cos(v) + up * Mathf.Sin(v));
        Quaternion turn = Quaternion.FromToRotation(forward, dir);
        Quaternion worldTurn = transform.rotation * turn * Quaternion.Inverse(transform.rotation);
        // The same partial turn on every joint of the chain adds up to the whole turn at its end.
        Quaternion step = Quaternion.Slerp(Quaternion.identity, worldTurn, effect / Mathf.Max(1, s.chainLength));

        for (int i = 0; i < chain.Length; i++)
        {
            chain[i].rotation = step * chain[i].rotation;
            bent[i] = chain[i].localRotation;
        }
    }

    static float ClampBend(float angle, BendingSegment s)
    {
        return Mathf.Clamp(angle * s.bendingMultiplier, -s.maxBendingAngle, s.maxBendingAngle);
    }

    // Eases towards the wanted angle once it is further than the threshold, never lagging more than
    // maxAngleDifference behind it.
    static float Follow(float current, float wanted, BendingSegment s)
    {
        if (Mathf.Abs(wanted - current) > s.thresholdAngleDifference)
        {
            current = Mathf.Lerp(current, wanted, Mathf.Min(1.0f, s.responsiveness * Time.deltaTime));
        }
        return Mathf.Clamp(current, wanted - s.maxAngleDifference, wanted + s.maxAngleDifference);
    }
}
