/*
 * Asks the MetaWorldCamera singleton to apply this object's override parameters, and switches off
 * its own collider until the camera calls back to say the override has ended. EndOverride asks the
 * camera to end the same parameter set. It runs on disable and returns early when this object or
 * the camera singleton is already gone. SpawnHint works on its own: it picks a random empty
 * planter slot that wants a gem and parents a hint there for two seconds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CameraOverrideTrigger : MonoBehaviour
{
	public bool showInventoryScreen = true;
	public Transform targetTransform;
	public CameraOverrideParms overrideParms = new CameraOverrideParms {
		overrideTime = 0f,
		blendInTime = 1f,
		blendOutTime = 1f,
		overrideID = null,
		rotationOffset = Vector3.zero,
		FOVOverride = 0f,
		distanceOverride = 15f,
		activateCinematicMode = false,
		doFadeInsteadOfMove = false,
		priority = 0,
	};
    public PlanterCollectionUnlock mPlanters;
    public SpriteRenderer mHintImage;
    Collider myCollider;

	void OnEnable()
	{
		myCollider = GetComponent<Collider>();
	}

	public void DoOverride()
	{
		// With no target assigned, the override is anchored to this trigger's own transform.
		Transform target = targetTransform ? targetTransform : transform;
        // OnOverrideEnded is handed over as the end callback, so the collider comes back on only
        // when the camera reports the override finished.
        MetaWorldCamera.Instance().AddCameraOverride(overrideParms, target, OnOverrideEnded, this);
		if (myCollider)
		{
			// With the collider off, the trigger cannot start the same override again while it is
			// running.
			myCollider.enabled = false;
		}
	}

	void OnOverrideEnded()
	{
		if (myCollider)
		{
			myCollider.enabled = true;
		}
	}

	public void EndOverride()
	{
		// OnDisable can be called later in a lesson when the object is destroyed, even if a lessonscipte calls Destroy. By that time MetaWorldCamera does not exist.
		if (this == null || MetaWorldCamera.Instance() == null)
		{
			return;
		}

		MetaWorldCamera.Instance().EndCameraOverride(overrideParms);
	}
    public void SpawnHint(GameObject hintPrefab)
    {
        if (mPlanters == null)
        {
            return;
        }
        // A slot counts only when its child piece is empty and its desired type is one of the
        // three gems. childPieces and desiredPieceTypes are indexed by the childSlots index, so
        // they must be at least as long as childSlots.
        List<Transform> openSlots = new List<Transform>();
        foreach (GamePiece_Planter planter in mPlanters.planters)
        {
            for (int i = 0; i < planter.childSlots.Count; ++i)
            {
                if (planter.childPieces[i] == null)
                {
                    if (planter.desiredPieceTypes[i] == PieceType.Meta_GemRed
                   || planter.desiredPieceTypes[i] == PieceType.Meta_GemBlue
                   || planter.desiredPieceTypes[i] == PieceType.Meta_GemYellow)
                    {
                        openSlots.Add(planter.childSlots[i]);
                    }
                }
            }
        }        
        // No open gem slot means no hint is spawned.
        if (openSlots.Count == 0)
        {
            return;
        }
        // The integer Random.Range excludes its maximum, so with 3 open slots ri is 0, 1 or 2.
        int ri = UnityEngine.Random.Range(0,openSlots.Count);
        Transform slot = openSlots[ri];
        // The hint is parented to the slot so it follows it, and is destroyed after 2 seconds.
        GameObject hint = GameObject.Instantiate(hintPrefab,slot.position,slot.rotation,slot);
        GameObject.Destroy(hint, 2f);
    }

	public void OnDisable()
	{
		EndOverride();
	}
}
