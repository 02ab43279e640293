/*
 * Action that replaces one material slot on a target's renderer, looking for a Renderer on the
 * target first and then among its children. Execute and save-restore share DoExecute, so the swap
 * is applied again when saved state is restored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AO_SwapMaterial : ActionObject
{
    public Material newMaterial;

    public int materialIndexOnMesh;

    public string targetParameter;

    public override IEnumerator Execute(ActionObject.ActionObjectExecuteContext context)
    {
        DoExecute(context);
        yield break;
    }

    private void DoExecute(ActionObject.ActionObjectExecuteContext context)
	{
        GameObject targetObject = FindObjectFromContext(context, targetParameter) as GameObject;

        if(targetObject)
        {
            Renderer meshRenderer = targetObject.GetComponent<Renderer>();
            if(meshRenderer == null)
			{
                meshRenderer = targetObject.GetComponentInChildren<Renderer>();
            }

            if(meshRenderer)
			{
                // With two material slots, index 1 passes this test but index 2 fails it and is
                // logged rather than written.
                if(materialIndexOnMesh < meshRenderer.sharedMaterials.Length)
				{
                    // The sharedMaterials getter hands back an array copy, so the edited array has
                    // to be assigned back for the change to take effect; the shared form avoids
                    // creating per-renderer material instances.
                    Material[] currentMats = meshRenderer.sharedMaterials;
                    currentMats[materialIndexOnMesh] = newMaterial;
                    meshRenderer.sharedMaterials = currentMats;
                }
                else
				{
                    Debug.Log("AO_SwapMaterial had invalid material index: " + materialIndexOnMesh);
                }
            }
            else
			{
                Debug.Log("AO_SwapMaterial couldn't find a MeshComponent on target", targetObject);
            }
        }
        else
		{
            Debug.Log("Couldn't find target for AO_SwapMaterial");
		}
    }


    public override bool CanRunAsync()
    {
        return false;
    }

    public override void DoSaveRestore(ActionObjectExecuteContext context)
    {
        DoExecute(context);
    }

}
