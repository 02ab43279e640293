/*
 * Action that opens the text overlay with a localized string and then yields once per frame until
 * the overlay's GameObject is inactive in the hierarchy, so the action lasts as long as the
 * overlay is shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AO_TextScreenOverlay : ActionObject
{
    public string text;
    public I2.Loc.LocalizedString localized;

    public override bool CanRunAsync()
    {
        return true;
    }

    public override IEnumerator Execute(ActionObject.ActionObjectExecuteContext context)
    {
        UIScreen_TextOverlay screen = UIManager.Instance().screen_TextOverlay;
        screen.EnableWithText(localized);

        while(screen.gameObject.activeInHierarchy)
		{
            yield return null;
		}
    }
}
