/*
 * Shows one hex pattern as a small world preview under patternPreviewRoot. When the pattern is
 * matched it waits 0.5s, enlarges to 1.25x, waits another second, then asks its owning screen to
 * remove and destroy it, 1.5s after the match.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using System.Collections;

public class UIWidget_MetaPatternPreview : MonoBehaviour
{
	public HexPattern myPattern;
	public GameObject patternPreviewRoot;

	UIScreen_MetaPatterns ownerScreen;

	public void Init(HexPattern pattern, UIScreen_MetaPatterns owner)
	{
		Vector3 pt;
		PatternWorldPreview.SpawnPatternPreview(pattern, patternPreviewRoot, PieceType.Unspecified, out pt);

		myPattern = pattern;
		ownerScreen = owner;
	}

	public void DoPatternMatched()
	{
		StartCoroutine(DoPatternMatchedInternal());
	}

	IEnumerator DoPatternMatchedInternal()
	{
		yield return new WaitForSeconds(0.5f);

		transform.localScale = new Vector3(1.25f, 1.25f, 1.25f);

		yield return new WaitForSeconds(1f);

		// The owner destroys this object, which also ends this coroutine.
		ownerScreen.DoRemovePatternPreview(this);
	}
}
