/*
 * Drives one thought bubble. The object hides itself in Awake and registers as the static
 * instance. StartThoughtBubble activates it, pops its bubble children in one by one and picks text
 * or texture mode. Update keeps it turned with the camera and hidden during cinematic mode, while
 * EndThoughtBubble only turns the given camera back off.
 */
using System.Collections;
using UnityEngine;

public class ThoughtBubble : MonoBehaviour
{
	public bool faceCamera = true;
	public Transform[] bubbleChildren;
	public Transform mainChild;
	public TextMesh textRenderer;
	public GameObject textureRenderer;

	public GameObject thoughtBubblePreviewPrefab;
	private GameObject thoughtBubblePreview;

	static ThoughtBubble instance;

	Camera myCamera;
	bool lastCinematicMode;

	public static ThoughtBubble Instance()
	{
		return instance;
	}

	private void Awake()
	{
		// Instance() can therefore return an inactive object; Update and coroutines only run after
		// StartThoughtBubble activates it.
		gameObject.SetActive(false);
		instance = this;
	}

	private void Update()
	{
		// Uses the reverse of the camera's forward, so the bubble aligns with the camera plane
		// rather than pointing at the camera's position.
		var dir = -Camera.main.transform.forward;
		if (faceCamera)
		{
			transform.rotation = Quaternion.LookRotation(dir);
		}
			
		// Acts only on changes: lastCinematicMode starts false, so entering cinematic mode hides
		// the bubbles and leaving it shows them, leaving other SetVisible calls alone in between.
		if (lastCinematicMode != CinematicMode.IsActive)
		{
			lastCinematicMode = CinematicMode.IsActive;
			SetVisible(!lastCinematicMode);
		}
	}

	public void StartThoughtBubble(bool spawnPreviewRig = true, Camera targetCamera = null, bool textMode = false)
	{
		if (spawnPreviewRig && thoughtBubblePreview == null)
		{
			thoughtBubblePreview = Instantiate(thoughtBubblePreviewPrefab);
		}

		// Activation must come before StartCoroutine, which Unity refuses on an inactive object.
		gameObject.SetActive(true);
		// Pop the bubbles in starting with the center one
		for (int i = 0; i < bubbleChildren.Length; i++)
		{
			bubbleChildren[i].localScale = Vector3.zero;
			// Child i waits i × 0.2 s, so three children start at 0, 0.2 and 0.4 s.
			StartCoroutine(ScaleInChild(bubbleChildren[i], i * 0.2f));
		}

		if (targetCamera)
		{
			targetCamera.gameObject.SetActive(true);
			myCamera = targetCamera;
		}
		
		// Start with the Goal Mode (aka not showing a text bubble)
		textRenderer.GetComponent<MeshRenderer>().enabled = textMode;
		textureRenderer.SetActive(!textMode);
	}

	public void UpdateText(string value)
	{
		textRenderer.text = value;
	}

	public void SetVisible(bool visible)
	{
		mainChild.gameObject.SetActive(visible);
		foreach (Transform bubbleChild in bubbleChildren)
		{
			bubbleChild.gameObject.SetActive(visible);	
		}
	}

	public void EndThoughtBubble()
	{
		// Make main camera priority again
		if (myCamera)
		{
			myCamera.gameObject.SetActive(false);
		}
	}

	IEnumerator ScaleInChild(Transform child, float delay)
	{
		// wait some time
		yield return new WaitForSeconds(delay);
		
		var lerpTime = 0.5f;
		var time = 0f;

		// lerp scale in
		while (time < lerpTime)
		{
			time += Time.deltaTime;

			// SmoothStep eases the scale: at 0.25 s of 0.5 s the ratio is 0.5 and so is the scale;
			// the line after the loop leaves it at exactly one.
			var pct = Mathf.SmoothStep(0f, 1f, time / lerpTime);
			child.localScale = Vector3.one * pct;
			yield return null;
		}
		child.localScale = Vector3.one;
	}

	private void OnDestroy()
	{
		// The preview rig is instantiated as a separate root object, so it is destroyed here along
		// with the bubble.
		if (thoughtBubblePreview)
		{
			Destroy(thoughtBubblePreview);
		}
	}
}
