/*
 * Bends the meshes under this object by pushing a rotation matrix and height and smear values into
 * their materials each frame. Start gathers the renderers, and SetTargetBendPoint, ResetBend or a
 * debug mouse raycast set the target offset. Update moves the current offset toward that target
 * with a damped spring, then writes the shader values when the bend is unsettled, a snap is
 * pending or a smear is running. StartSmear resets a smear progress that Update advances from 0 to
 * 1.
 */
using System.Collections.Generic;
using UnityEngine;

public class BendController : MonoBehaviour
{
    #region Public Fields

    public bool debugBending;

    #endregion Public Fields

    #region Private Fields

    private Vector3 defaultBendOffset = new Vector3(0f, 1f, 0f);
    private Vector3 targetBendOffset;
    private Vector3 currentBendOffset;
    bool forceUpdateBend = false;
    float lastPositionY = 0;

    private bool doingSmear;
    private Vector3 smearTarget = Vector3.zero;
    private float smearPCT;
    private float smearTimeTotal;

    private Vector3 offsetTipVelocity;
    List<Renderer> bendMeshes = new List<Renderer>();

    float maxVertHeight = .5f;

    #endregion Private Fields

    #region Private Methods
    // Use this for initialization
    void Start()
    {
        // Passing true also collects renderers on inactive children.
        Renderer[] allRenderers = gameObject.GetComponentsInChildren<Renderer>(true);
        foreach (var renderer in allRenderers)
        {
            // Each cast yields null unless the renderer is that type, so only mesh and skinned
            // mesh renderers get bent.
            if (renderer as MeshRenderer || renderer as SkinnedMeshRenderer)
            {
                bendMeshes.Add(renderer);
            }
        }

        targetBendOffset = defaultBendOffset;
    }

    public void StartSmear(Vector3 target, float blendTime)
    {
        doingSmear = true;
        smearTarget = target;
        smearTimeTotal = blendTime;
        smearPCT = 0f;
    }

    // Update is called once per frame
    void Update()
    {
        if (debugBending)
        {
            if (Input.GetMouseButton(0))
            {
                RaycastHit hit;
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hit))
                {
                    Vector3 worldPos = hit.point;
                    worldPos = worldPos + Vector3.up * 1f;
                    // Aims one unit above the hit point, kept as an offset from this object and
                    // not normalized.
                    targetBendOffset = worldPos - transform.position;

                    currentBendOffset = targetBendOffset;
                    forceUpdateBend = true;
                }
            }
            else
            {
                targetBendOffset = defaultBendOffset;
            }

            Debug.DrawLine(transform.position, transform.position + currentBendOffset, Color.red);
        }

        if (doingSmear)
        {
            // For example, blendTime 0.5 at deltaTime 0.02 adds 0.04 per frame and reaches 1 after
            // 25 frames; a zero blendTime gives infinity, which the next line clamps to 1.
            smearPCT += Time.deltaTime * (1f / smearTimeTotal);
            smearPCT = Mathf.Min(1f, smearPCT);
        }

        bool shouldLerpHeight = (lastPositionY != transform.position.y);

        if (smearPCT > 0f || forceUpdateBend || shouldLerpHeight || (currentBendOffset - targetBendOffset).magnitude > .01)
        {
            forceUpdateBend = false;
            Vector3 vdiff = targetBendOffset - currentBendOffset;

            // Capping the pull at 15 limits how fast the bend accelerates toward a distant target.
            float d = Mathf.Min(vdiff.magnitude, 15f);

            offsetTipVelocity += vdiff.normalized * d * Time.deltaTime;
            // Damping: at deltaTime 0.02 the velocity keeps 94% of itself each frame, so the tip
            // settles instead of oscillating forever.
            offsetTipVelocity *= (1f - Time.deltaTime * 3f);

            currentBendOffset += offsetTipVelocity;

            foreach (var renderer in bendMeshes)
            {
                var offset = currentBendOffset;
                // Rotation that turns world up onto the offset direction.
                var q = Quaternion.FromToRotation(Vector3.up, offset);

                var r1 = Matrix4x4.TRS(
                    -gameObject.transform.position,
                    Quaternion.identity,
                    Vector3.one);

                var r2 = Matrix4x4.TRS(
                    Vector3.zero,
                    q,
                    Vector3.one);

                var r3 = Matrix4x4.TRS(
                    gameObject.transform.position,
                    Quaternion.identity,
                    Vector3.one);

                // Matrices apply right to left: shift the object position to the origin, rotate,
                // then shift back, so the bend pivots on the object.
                Matrix4x4 result = r3 * r2 * r1;

                foreach (var m in renderer.materials)
                {
                    if (m)
                    {
                        m.SetMatrix("_bendMatrix", result);
                        m.SetFloat("_minHeight", transform.position.y + .01f);
                        m.SetFloat("_maxHeight", maxVertHeight - transform.position.y);
                        m.SetVector("_Position", transform.position);
                        m.SetVector("_EndPosition", smearTarget);
                        m.SetFloat("_SmearPCT", smearPCT);
                    }
                }
            }
        }
    }

    public void SetTargetBendPoint(Vector3 targetWorldSpace, bool snap)
    {
        // Forcing the target at least one unit above the object keeps the bend pointing upward.
        // For example, with the object at y 0, a target at (3, -2, 4) becomes (3, 1, 4).
        targetWorldSpace.y = Mathf.Max(targetWorldSpace.y, transform.position.y + 1f);
        Vector3 offset = (targetWorldSpace - transform.position).normalized;
        targetBendOffset = offset;

        if (snap)
        {
            // Snapping skips the spring, and the flag makes the next Update write the materials
            // even if nothing else changed.
            currentBendOffset = targetBendOffset;
            forceUpdateBend = true;
        }
    }

    public void ResetBend(bool snap = false)
    {
        targetBendOffset = defaultBendOffset;

        if (snap)
        {
            currentBendOffset = defaultBendOffset;
            forceUpdateBend = true;
        }
    }

    #endregion Private Methods
}
