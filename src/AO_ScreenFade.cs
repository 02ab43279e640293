/*
 * Adds a screen fade built from parms to the camera's color overlay manager, and keeps the step
 * running until that fade reports it has finished.
 */
using UnityEngine;
using System.Collections;

public class AO_ScreenFade : ActionObject
{
    public ScreenFadeParms parms;

    public AO_ScreenFade() : base()
    {
    }

    public override IEnumerator Execute(ActionObject.ActionObjectExecuteContext context)
    {
        //Add a screen fade
        var instance = MetaWorldCamera.Instance().colorOverlayManager.AddScreenFade(parms);

        //Wait until the override has finished.
        while (instance.finishedOverride == false)
        {
            yield return null;
        }
    }

    public override bool CanRunAsync()
    {
        return true;
    }
}
