using UnityEngine;
using System.Collections;


public class AO_CameraOverride : ActionObject
{
    public CameraOverrideParms overrideParms;

    public string targetParameterName;


    public AO_CameraOverride(): base()
    {
    }


    public override IEnumerator Execute(ActionObject.ActionObjectExecuteContext context)
    {
        // Find target
        GameObject target = FindObjectFromContext(context, targetParameterName) as GameObject;
        if (target)
        {
            //Add the camera override
            var instance = MetaWorldCamera.Instance().AddCameraOverride(overrideParms, target.transform, null, null);
            
            //Wait until our timer ends
            while (instance.overrideTimeLeft > 0.0f)
            {
                yield return null;
            }
            
            //If the override doesn't end asyncronously, then wait here until it officially registers as being done.
            while (!overrideParms.asyncrounousBlendOut && instance.finishedOverride == false)
            {
                yield return null;
            }
        }
        else
        {
            Debug.LogError("Couldn't find target for AO_CamraOverride.", context.eventTarget.gameObject);
        }

    }

    public override bool CanRunAsync()
    {
        return true;
    }
}
