/*
 * Drives a clickable navigation arrow for one node connection. Clicking it asks the meta-world
 * camera to move along the connection. SetState shows or hides the arrow and its pooled highlight,
 * and DoUnlock plays out and discards the highlight. Arrows share one material created by the
 * first Init, so SetArrowsInteractive fades the emission of each arrow at once.
 */
using UnityEngine;
using DG.Tweening;

public class MetaArrow : MonoBehaviour
{
    public enum ArrowState
    {
        LockedAndHidden,
        Unlocked_Completed,
        Unlocked_NotCompleted,
        NotCurrentNode
    }

    private NavNodeConnection myConnection;
    public GameObject highlightObjectPrefab;
    private GameObject highlightObject;
    public MeshRenderer arrowMesh;

    /// <summary>
    /// Shared by every arrow; null until the first Init after StaticReset.
    /// </summary>
    static Material instancedArrowMat;
    static Color onColor;

    public static void StaticReset()
    {
        instancedArrowMat = null;
    }

    public void Init(NavNodeConnection connection)
    {
        myConnection = connection;

        if (instancedArrowMat == null)
        {
            // In Unity, materials returns an instanced copy, so this material is separate from the
            // mesh asset. Its starting emission color is kept as the on color.
            instancedArrowMat = arrowMesh.materials[0];
            instancedArrowMat.name = "GlobalArrowmat";
            onColor = instancedArrowMat.GetColor("_EmissionColor");
        }

        Material[] mats = arrowMesh.sharedMaterials;
        // Points this arrow's first material slot at the shared material, so tweens on it reach
        // every arrow.
        mats[0] = instancedArrowMat;
        arrowMesh.sharedMaterials = mats;

        arrowMesh.sharedMaterials[0] = instancedArrowMat;
    }

    /// <summary>
    /// Needs at least one Init since the last StaticReset, because it tweens instancedArrowMat over
    /// 0.5 seconds.
    /// </summary>
    public static void SetArrowsInteractive(bool interactive)
    {
        if (interactive)
        {
            instancedArrowMat.DOColor(onColor, "_EmissionColor", 0.5f);
        }
        else
        {
            instancedArrowMat.DOColor(Color.black, "_EmissionColor", 0.5f);
        }

        ExclamationPoint.NotifyArrowsInteractive(interactive);
    }

    private void OnMouseUp()
    {
        // Ignored before Init or while arrow interaction is disabled.
        if (myConnection != null && WorldInteraction.CanInteractWithArrows)
        {
            MetaWorldCamera.Instance().AssignNewTargetNode(myConnection);
        }
    }

    public void SetHighlightActive(bool active)
    {
        // Calling this with the current state does nothing; a newly shown highlight is placed at
        // the arrow's position.
        if (active && !highlightObject)
        {
            highlightObject = ObjectPools.Instance().GetGeneric(highlightObjectPrefab);
            highlightObject.SetActive(true);
            highlightObject.transform.position = transform.position;
        }
        else if (!active && highlightObject)
        {
            // Unparented before it goes back to the pool.
            highlightObject.transform.SetParent(null);
            ObjectPools.Instance().RecycleGeneric(highlightObjectPrefab, highlightObject);
            highlightObject = null;
        }
    }

    public void SetState(ArrowState newState, bool doUnlockSequence)
    {
        bool isActive = gameObject.activeInHierarchy;
        bool wasActive = newState != ArrowState.LockedAndHidden;

        switch (newState)
        {
            // Only Unlocked_NotCompleted shows the highlight, and only LockedAndHidden deactivates
            // the arrow.
            case ArrowState.NotCurrentNode:
                gameObject.SetActive(true);
                SetHighlightActive(false);
                break;
            case ArrowState.Unlocked_Completed:
                gameObject.SetActive(true);
                SetHighlightActive(false);
                break;
            case ArrowState.Unlocked_NotCompleted:
                gameObject.SetActive(true);
                SetHighlightActive(true);
                break;
            case ArrowState.LockedAndHidden:
                gameObject.SetActive(false);
                SetHighlightActive(false);
                break;
        }
    }

    public void DoUnlock()
    {
        if (highlightObject)
        {
            highlightObject.SetActive(true);
            // Still inactive here means a parent object is inactive.
            if (!highlightObject.activeInHierarchy)
            {
                Debug.LogWarning("MetaArrow unlocked, but it's invisible right now!");
            }
            Animator anim = highlightObject.GetComponent<Animator>();
            if (anim)
            {
                anim.SetBool("disappear", true);
            }
            // Left to its disappear animation and destroyed after 8 seconds instead of being
            // recycled. Clearing the reference lets SetHighlightActive fetch a fresh one.
            Destroy(highlightObject, 8);
            highlightObject = null;
        }
    }
}
