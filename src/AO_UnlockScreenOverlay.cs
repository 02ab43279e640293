/*
 * Action that opens the unlock overlay with a localized header, content, description and a preview
 * prefab. It then yields each frame until the overlay's GameObject is inactive, so it finishes
 * when the overlay closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AO_UnlockScreenOverlay : ActionObject
{
    public string headerText;
    public string contentText;
    public GameObject previewprefab;

    public I2.Loc.LocalizedString localizedHeader;
    public I2.Loc.LocalizedString localizedContent;
    public I2.Loc.LocalizedString localizedDescription;

    public override bool CanRunAsync()
	{
        return true;
	}

    public override IEnumerator Execute(ActionObject.ActionObjectExecuteContext context)
    {
        UIScreen_UnlockOverlay screen = UIManager.Instance().screen_UnlockOverlay;
        screen.EnableWithTextAndPrefab(localizedHeader, localizedContent, localizedDescription, previewprefab);

        while (screen.gameObject.activeInHierarchy)
        {
            yield return null;
        }
    }
}
