/*
 * Lists a preview widget for each active hex pattern. Pattern activation clones the hidden
 * template under previewListRoot. A match tells the first widget with that pattern to play its
 * match sequence, and the widget later calls DoRemovePatternPreview to be dropped from the list
 * and destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using I2.Loc;

public class UIScreen_MetaPatterns : MonoBehaviour
{
	public UIWidget_MetaPatternPreview previewPrefab;
	public Transform previewListRoot;

	List<UIWidget_MetaPatternPreview> allPreviewObjects = new List<UIWidget_MetaPatternPreview>();

	public void Start()
	{
		// The template lives in the scene, so it is hidden and each clone is turned on after
		// instantiating.
		previewPrefab.gameObject.SetActive(false);
		MetaPatternManager.Instance().RegisterPatternActivatedCallback(OnPatternActivated);
		MetaPatternManager.Instance().RegisterPatternMatchedCallback(OnPatternMatched);
	}

	private void OnPatternActivated(HexPattern pattern)
	{
		UIWidget_MetaPatternPreview previewItem = Instantiate(previewPrefab, previewListRoot);
		previewItem.gameObject.SetActive(true);
		previewItem.Init(pattern, this);
		allPreviewObjects.Add(previewItem);
	}

	private void OnPatternMatched(HexPattern pattern)
	{
		// find the preview object and remove it
		for(int i=0; i<allPreviewObjects.Count; ++i)
		{
			if(allPreviewObjects[i].myPattern == pattern)
			{
				allPreviewObjects[i].DoPatternMatched();
				// Stops at the first widget with this pattern, so if two share a pattern only one
				// is removed per match.
				break;
			}
		}
	}

	public void DoRemovePatternPreview(UIWidget_MetaPatternPreview previewItem)
	{
		allPreviewObjects.Remove(previewItem);
		UnityEngine.Object.Destroy(previewItem.gameObject);
	}
}
