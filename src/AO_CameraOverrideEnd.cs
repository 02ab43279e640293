/*
 * Ends the camera override with the given overrideID through the camera singleton. It finishes in
 * the same step it starts and never runs asynchronously.
 */
using UnityEngine;
using System.Collections;


public class AO_CameraOverrideEnd : ActionObject
{

    public string overrideID;


    public AO_CameraOverrideEnd()
        : base()
    {
    }

    public override IEnumerator Execute(ActionObject.ActionObjectExecuteContext context)
    {
        MetaWorldCamera.Instance().EndCameraOverrideByID(overrideID);
        yield break;
    }

    public override bool CanRunAsync()
    {
        return false;
    }
}
