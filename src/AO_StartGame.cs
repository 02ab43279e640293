/*
 * Action that looks up an object by parameter name, finds a PointOfInterest_GameBoard on it or
 * among its children, and calls StartGame on it. It logs when either lookup fails, completes in
 * one step and does not run asynchronously.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AO_StartGame : ActionObject
{
    [Tooltip("Point this at the POI_GameBoard you want to start")]
    public string targetParameterName;

    public override IEnumerator Execute(ActionObject.ActionObjectExecuteContext context)
    {
        GameObject targetObject = FindObjectFromContext(context, targetParameterName) as GameObject;

        if (targetObject)
        {
            PointOfInterest_GameBoard gameBoard = targetObject.GetComponentInChildren<PointOfInterest_GameBoard>();

            if (gameBoard)
            {
                gameBoard.StartGame();
            }
            else
            {
                Debug.Log("AOL_UnlockNavNode couldn't find target PointOfInterest_GameBoard!", targetObject);
            }
        }
        else
        {
            Debug.Log("AOL_UnlockNavNode couldn't find target object!");
        }

        yield break;
    }

    public override bool CanRunAsync()
    {
        return false;
    }
}
