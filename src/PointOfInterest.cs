/*
 * Camera focus hooks: arrival and approach each run their assigned ActionObjectExecutor if one is
 * set, while losing focus does nothing unless a subclass overrides it.
 */
using UnityEngine;

public class PointOfInterest : ScriptObjectBase
{
    public ActionObjectExecutor cameraArrivalAOL;
    public ActionObjectExecutor cameraApproachAOL;

    public virtual void OnGainedFocus()
    {
        if (cameraArrivalAOL)
        {
            cameraArrivalAOL.Execute();
        }
    }

    public virtual void OnCameraApproaching()
    {
        if (cameraApproachAOL)
        {
            cameraApproachAOL.Execute();
        }
    }

    public virtual void OnLostFocus()
    {
    }
}
