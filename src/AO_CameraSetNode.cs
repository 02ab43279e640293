/*
 * Looks up a target object from the execution context, takes a NavNode on it or its children, and
 * forces the camera onto that node. It finishes in the same frame and logs an error when either
 * lookup fails.
 */
using UnityEngine;
using System.Collections;

/*Sets the camera to a certain position and rotation */
public class AO_CameraSetNode : ActionObject
{
    public string targetParameterName;

    public AO_CameraSetNode()
    {
    }

    public override IEnumerator Execute(ActionObject.ActionObjectExecuteContext context)
    {
        // Find target
        GameObject target = FindObjectFromContext(context, targetParameterName) as GameObject;
        if (target)
        {
            // GetComponentInChildren checks the target itself before its descendants.
            NavNode node = target.GetComponentInChildren<NavNode>();
            if (node)
            {
                MetaWorldCamera.Instance().ForceSetTargetNode(node, 0.5f);
            }
            else
            {
                Debug.LogError("No navnode on target for AO_CameraSetNode.", context.eventTarget.gameObject);
            }
        }
        else
        {
            Debug.LogError("Couldn't find target node for AO_CameraSetNode.", context.eventTarget.gameObject);
        }
        yield break;
    }

    public override bool CanRunAsync()
    {
        return false;
    }
}
