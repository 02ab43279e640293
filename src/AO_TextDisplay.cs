/*
 * Action that shows the localized player message in the UI, tinted with overrideColor, for
 * displayTime seconds and then waits that long; it may run asynchronously alongside other actions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AO_TextDisplay : ActionObject
{
    public string text;
    public I2.Loc.LocalizedString localized;

    public float displayTime = 4.0f;

    public Color overrideColor = Color.white;

    public override bool CanRunAsync()
    {
        return true;
    }

    public override IEnumerator Execute(ActionObject.ActionObjectExecuteContext context)
    {
        float waitTime = Mathf.Max(displayTime, 0.0f);
        UIManager.Instance().SetPlayerMessage(localized, waitTime, overrideColor);
        yield return new WaitForSeconds(displayTime);
    }
}
