/*
 * Drives a companion creature that stays locked until unlocked, then swaps its material and
 * animator state. It points a head-look controller at timed targets and fades it out, and owns one
 * thought bubble used to show the energy total. Update ticks the head-look list while overrides
 * exist or a blend-out is running, then counts down the bubble timer. Overrides are added with
 * AddHeadLookOverride, kept sorted, and pruned when expired or when their target is destroyed; the
 * first one in the list sets the look target. The bubble is created lazily and destroyed by
 * EndThoughtBubble, which the focus-loss and game-end hooks call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuideCreature : MonoBehaviour
{
	public Material unlockedMaterial;
	bool unlocked = false;

	public GameObject thoughtBubblePrefab;
	ThoughtBubble thoughtBubble;

	HeadLookController headLookController;

	public float headLookBlendOutTime = 0.5f;
	/// <summary>
	/// Counts down from headLookBlendOutTime once no override remains; it is reset to the full time
	/// every frame an override is active.
	/// </summary>
	float headLookBlendOutTimeLeft = 0.0f;


	float thoughtBubbleTimeLeft = 0.0f;

	/// <summary>
	/// Sorted ascending by priority, so index 0, the entry with the lowest priority number, is the
	/// override that wins.
	/// </summary>
	List<HeadlookOverride> headLookOverrides = new List<HeadlookOverride>();

	void Start()
	{
		if (unlocked || SaveGame.unlockAllNodes)
			SetUnlocked();

		headLookController = GetComponent<HeadLookController>();
		// Kept off until an override exists, so the head is only bent while something asks for it.
		if (headLookController)
			headLookController.enabled = false;

		GlobalObjectVariables.SetGameVariable("creature", this.gameObject);
	}

	void Update()
	{
		if ((headLookController && headLookOverrides.Count > 0) || (headLookBlendOutTimeLeft > 0.0f))
			UpdateHeadLook(Time.deltaTime);

		UpdateThoughtBubble();
	}

	public void UpdateHeadLook(float deltaTime)
	{
		if (!unlocked || !headLookController)
			return;

		// Walks backwards so RemoveAt does not shift entries still to be visited; a destroyed
		// target counts as expired too.
		for (int i = headLookOverrides.Count - 1; i >= 0; i--)
		{
			headLookOverrides[i].timePassed += deltaTime;

			if (headLookOverrides[i].timePassed > headLookOverrides[i].totalTime || headLookOverrides[i].target == null)
			{
				headLookOverrides.RemoveAt(i);
			}
		}

		if (headLookOverrides.Count > 0)
		{
			HeadlookOverride curOverride = headLookOverrides[0];
			Vector3 targetPos = curOverride.target.position + curOverride.target.TransformDirection(curOverride.targetOffsetLocalSpace);
			headLookController.target = targetPos;
			headLookController.enabled = true;
			headLookBlendOutTimeLeft = headLookBlendOutTime;
			headLookController.effect = 1.0f;
		}
		else
		{
			headLookBlendOutTimeLeft -= deltaTime;
			if (headLookBlendOutTimeLeft <= 0.0f)
			{
				headLookController.enabled = false;
			}
			else
			{
				// Eases the effect from 1 down to 0; with blend-out 0.5 and 0.25 left the ratio
				// 0.5 gives 0.5, and with 0.1 left the ratio 0.2 gives 0.104.
				float curEffect = Mathf.SmoothStep(0.0f, 1.0f, headLookBlendOutTimeLeft / headLookBlendOutTime);
				headLookController.effect = curEffect;
			}
		}
	}
	public void HideThoughtBubble()
	{
		if (thoughtBubble)
			thoughtBubble.SetVisible(false);
	}

	public void ShowThoughtBubble()
	{
		if (thoughtBubble)
			thoughtBubble.SetVisible(true);
	}

	void UpdateThoughtBubble()
	{
		if (thoughtBubbleTimeLeft > 0.0f)
		{
			thoughtBubbleTimeLeft -= Time.deltaTime;
			if (thoughtBubbleTimeLeft <= 0.0f)
				EndThoughtBubble();
		}
	}

	public void OnGainedFocus()
	{

	}

	public void OnLostFocus()
	{
		EndThoughtBubble();
	}

	public void OnGameStarted()
	{
		if (thoughtBubble == null)
			CreateThoughtBubble();
	}

	public void OnGameEnded()
	{
		EndThoughtBubble();
		StartCoroutine(GameOverSequence());
	}

	IEnumerator GameOverSequence()
	{
		yield break;
	}

	public void SetEnergyDisplay(int newTotal)
	{
		if (thoughtBubble == null && IsUnlocked())
			CreateEnergyThoughtBubble();

		if (thoughtBubble)
			thoughtBubble.UpdateText(newTotal.ToString("n0"));
	}

	public void GameOverEnergyFinished()
	{
		EndThoughtBubble();
	}

	public void AOMSG_Unlock()
	{
		SetUnlocked();
	}

	public void SetUnlocked()
	{
		unlocked = true;
		if (unlockedMaterial)
		{
			MeshRenderer thisEyeRenderer = GetComponentInChildren<MeshRenderer>();
			thisEyeRenderer.sharedMaterial = unlockedMaterial;
		}
		Animator thisAnimator = GetComponentInChildren<Animator>();
		if (thisAnimator)
		{
			thisAnimator.SetBool("unlocked", true);
		}
	}

    public ThoughtBubble DoCustomThoughtBubble(Camera targetCamera, Vector3 posOffset, float lifetime = 0.0f, bool textMode = false)
    {
        if (thoughtBubble == null && thoughtBubblePrefab != null)
        {
            thoughtBubble = GameObject.Instantiate(thoughtBubblePrefab, transform.position + posOffset, transform.rotation).GetComponent<ThoughtBubble>();
        }

        thoughtBubble.transform.position = transform.position + posOffset;
        thoughtBubble.transform.rotation = transform.rotation;

        thoughtBubble.StartThoughtBubble(false, targetCamera, textMode);
        thoughtBubbleTimeLeft = lifetime;

        return thoughtBubble;
    }

    public void EndThoughtBubble()
    {
        if (thoughtBubble != null)
        {
            thoughtBubble.EndThoughtBubble();
            DestroyImmediate(thoughtBubble.gameObject);
            // Clearing the reference lets SetEnergyDisplay or OnGameStarted build a fresh bubble
            // next time.
            thoughtBubble = null;
        }
        thoughtBubbleTimeLeft = 0.0f;
    }

    public void CreateThoughtBubble()
    {
        thoughtBubble = GameObject.Instantiate(thoughtBubblePrefab, transform.position, thoughtBubblePrefab.transform.rotation).GetComponent<ThoughtBubble>();
        // Passing false keeps local values, after which the bubble is pinned to the creature's
        // origin at unit scale.
        thoughtBubble.transform.SetParent(this.transform, false);
        thoughtBubble.transform.localPosition = Vector3.zero;
        thoughtBubble.transform.localScale = Vector3.one;
    }

    public void CreateEnergyThoughtBubble()
	{
		thoughtBubble = DoCustomThoughtBubble(null, Vector3.zero, 0.0f, true);
		thoughtBubble.UpdateText(GardenGame.Instance().GetEnergy().ToString("n0"));
	}

	public bool IsUnlocked()
	{
		return unlocked;
	}

	public void AddHeadLookOverride(Transform target, float overrideTime, int priority, Vector3 targetOffsetLocalSpace)
	{
		headLookOverrides.Add(new HeadlookOverride { timePassed = 0.0f, totalTime = overrideTime, priority = priority, target = target, targetOffsetLocalSpace = targetOffsetLocalSpace });
		// Runs UpdateHeadLook with zero time so the new ordering applies this frame without aging
		// any override.
		headLookOverrides.Sort(delegate(HeadlookOverride a, HeadlookOverride b) { return a.priority.CompareTo(b.priority); });

		UpdateHeadLook(0);
	}

}
