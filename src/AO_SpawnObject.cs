/*
 * Action that instantiates a prefab relative to a target found in the execution context. It can
 * optionally parent the new object, publish it under a parameter name, give it a timed lifetime
 * and register it for round cleanup. Execute and save-restore both go through DoSpawn.
 * Save-restore spawns only when lifeTime is 0, so objects with a timed lifetime are not recreated
 * by a restore.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AO_SpawnObject : ActionObject
{
    public GameObject spawnPrefab;
    public Vector3 localPositionOffset;
    public Vector3 localRotationOffset;

    [Tooltip("parameter name of object to spawn relative to, if not the ActionObject target object")]
    public string targetParameter;

    public bool makeChildOfSpawnTarget;

    [Tooltip("If set, will assign this object to the given parameter name, which will be saved on the event target for future reference.")]
    public string spawnedObjectParameterName;

    public bool cleanupOnRoundEnd;

    [Tooltip("lifeTime = 0 means 'infinite lifetime' ")]
    [Range(0, 120)]
    public float lifeTime = 3.0f;


    private void DoSpawn(ActionObjectExecuteContext context)
	{
        GameObject targetObj = FindObjectFromContext(context, targetParameter) as GameObject;
        if (targetObj)
        {
            // TransformDirection applies the target's rotation but not its scale, so the offset is
            // not stretched by a scaled target; an offset of (0,0,2) on a target rotated 90
            // degrees about Y lands 2 units along world +X.
            Vector3 spawnPos = targetObj.transform.position + targetObj.transform.TransformDirection(localPositionOffset);
            Quaternion rotation = targetObj.transform.rotation * Quaternion.Euler(localRotationOffset);

            Transform parentTransform = makeChildOfSpawnTarget ? targetObj.transform : null;
            GameObject spawnedObject = Instantiate(spawnPrefab, spawnPos, rotation, parentTransform);
            // The spawned object is stored in two places. On the event target it can be looked up
            // later by name. In this context's dynamic parameters it is visible to the following
            // actions in the same run; that list is created on first use with room for five
            // entries.
            if(!string.IsNullOrEmpty(spawnedObjectParameterName))
			{
                if(context.eventTarget != null)
                    context.eventTarget.SetNamedParameter(spawnedObjectParameterName, spawnedObject);
             
                if (context.dynamicParameters == null)
                {
                    context.dynamicParameters = new List<ActionObjectParameter>(5);
                }
                context.dynamicParameters.Add(new ActionObjectParameter()
                {
                    name = spawnedObjectParameterName,
                    parm = spawnedObject
                });
            }

            if (lifeTime > 0.0f)
            {
                Destroy(spawnedObject, lifeTime);
            }

            if(cleanupOnRoundEnd)
			{
                if(BoardHandler.Instance())
				{
                    BoardHandler.Instance().AddRoundCleanupobject(spawnedObject);
				}
			}
        }
        else
        {
            Debug.Log("AO_SpawnObject couldn't find object to spawn relative to: " + targetParameter, context.eventTarget.gameObject);
        }
    }

    public override IEnumerator Execute(ActionObject.ActionObjectExecuteContext context)
	{
        DoSpawn(context);
        yield break;
	}

    public override bool CanRunAsync()
	{
        return false;
	}

    public override void DoSaveRestore(ActionObjectExecuteContext context)
	{
        if(lifeTime == 0.0f)
		{
            DoSpawn(context);
		}
	}
}
