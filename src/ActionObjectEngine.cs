/*
 * Runs action object lists as coroutines on one persistent host object. Each entry point builds an
 * execution context from the event target and its static and dynamic parameters, then starts the
 * list's Execute coroutine on this component. Lists flagged to run asynchronously are started and
 * left running, while others are returned or yielded so the caller waits for them. Save restore
 * takes a separate, non-coroutine path that calls DoSaveRestore directly, and CheckConditions
 * gates a list on all of its conditions passing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



/// <summary>
/// Ties one action list to its own static parameters and to whether the caller waits for it.
/// </summary>
[System.Serializable]
public class ActionListParameterPair {   
    
    public ActionObjectList actionList;
    public bool runAsyncronously;
    public ActionObjectParameter[] optionalParameters;
};

public class ActionObjectEngine : MonoBehaviour {
    private static ActionObjectEngine instance = null;

    /// <summary>
    /// Counts ExecuteAOLListWithParameters routines that have started but not yet reached their
    /// end, shared by every caller.
    /// </summary>
    public static int globalAOLListsRunning = 0;

    public ActionObjectEngine () {}

    /// <summary>
    /// Creates the host GameObject on first use and keeps it across scene loads; Unity's overloaded
    /// null check also recreates it if it was destroyed.
    /// </summary>
    public static ActionObjectEngine Instance() {
        if( !instance ) {
            instance = new GameObject("ActionObject Manager").AddComponent<ActionObjectEngine>();
            DontDestroyOnLoad(instance.gameObject);
        }
        
        return instance;
    }

    /// <summary>
    /// Starts matching links in order. Asynchronous ones are started and skipped, and the first
    /// synchronous match is returned at once, so later links are never started. Example: matching
    /// links [async A, sync B, sync C] start A and B and return B. Returns null when no synchronous
    /// link matches.
    /// </summary>
    public Coroutine ExecuteAOLForGameplayEvent(GameplayEventType eventType, GameplayEventActionLink[] aolLinks, ScriptObjectBase targetObject, string customEventName) {

        for (int i = 0; i < aolLinks.Length; i++) {

            if (aolLinks[i].type == eventType) {

                // For CustomEventName the link's name must also equal customEventName; other event
                // types match on type alone.
                if (eventType != GameplayEventType.CustomEventName || customEventName == aolLinks[i].customEventName) {

                    if (aolLinks[i].AOL != null) {

                        if (aolLinks[i].runAsyncronously) {
                            ExecuteAOL(aolLinks[i].AOL, targetObject, null);
                        }
                        else {
                            return ExecuteAOL(aolLinks[i].AOL, targetObject, null);
                        }
                    }
                    else {
                        Debug.Log("ExecuteAOLForGameplayEvent encountered null AOL reference at index " + i + " for target object: " + targetObject, targetObject.gameObject);
                    }
                }
            }
        }

        return null;
    }


    /// <summary>
    /// Runs the pairs in order, waiting on each synchronous list before the next; asynchronous
    /// lists start without blocking the loop.
    /// </summary>
    public IEnumerator ExecuteAOLListWithParameters (ActionListParameterPair[] aolList, ScriptObjectBase targetObject, List<ActionObjectParameter> optionalDynamicParameters = null) {
      
        globalAOLListsRunning++;
      
        for(int i = 0; i < aolList.Length; ++i) {
            if (aolList[i].actionList != null) {

                if (aolList[i].runAsyncronously) {
                    ExecuteAOL(aolList[i].actionList, targetObject, aolList[i].optionalParameters, optionalDynamicParameters);
                }
                else {
                    yield return ExecuteAOL(aolList[i].actionList, targetObject, aolList[i].optionalParameters, optionalDynamicParameters);
                }
            }
        }

        // Reached only after the loop ends, so the counter drops once the last synchronous list
        // has finished.
        globalAOLListsRunning--;
    }

    public Coroutine ExecuteAOL (ActionObjectList aol, ScriptObjectBase targetObject, ActionObjectParameter[] optionalStaticParameters = null, List<ActionObjectParameter> optionalDynamicParameters = null) {
        ActionObject.ActionObjectExecuteContext context = new ActionObject.ActionObjectExecuteContext();
        context.eventTarget = targetObject;
        context.optionalParameters = optionalStaticParameters;
        context.dynamicParameters = optionalDynamicParameters;

        // The returned Coroutine lets callers yield until the list finishes.
        return StartCoroutine(aol.Execute(context));
    }

    public void ExecuteAOLSequence(ActionObjectList[] aolSequence, ScriptObjectBase targetObject, ActionObjectParameter[] optionalStaticParameters, List<ActionObjectParameter> optionalDynamicParameters = null) {

        ActionObject.ActionObjectExecuteContext context = new ActionObject.ActionObjectExecuteContext();
        context.eventTarget = targetObject;
        context.optionalParameters = optionalStaticParameters;
        context.dynamicParameters = optionalDynamicParameters;

        StartCoroutine(DoExecuteAOLSequence(aolSequence, context));
    }

    /// <summary>
    /// Runs the lists strictly one after another, all sharing a single context object, and skips
    /// null entries.
    /// </summary>
    IEnumerator DoExecuteAOLSequence(ActionObjectList[] aolSequence, ActionObject.ActionObjectExecuteContext context) {

        for (int i = 0; i < aolSequence.Length; ++i) {
            if (aolSequence[i] != null) {
                yield return StartCoroutine(aolSequence[i].Execute(context));
            }
        }
    }

    /// <summary>
    /// Executes the "restore" part of the actions in these AOLs (on game load)
    /// This tends to not be logic, but instead resetting UI, animations etc to
    /// a particular state
    /// </summary>
    public void ExecuteAOLSaveRestore(ActionListParameterPair[] aolSequence, ScriptObjectBase targetObject, bool checkConditions = false) {

        for (int i = 0; i < aolSequence.Length; ++i) {
            if (aolSequence[i] != null && aolSequence[i].actionList != null) {

                // With checkConditions false, every non-null list is restored regardless of its
                // conditions.
                bool meetsConditions = !checkConditions || aolSequence[i].actionList.MeetsRequirements(targetObject);

                if (meetsConditions) {
                    // The restore context has no dynamic parameters, so lookups fall back to the
                    // event target, static parameters and global variables.
                    ActionObject.ActionObjectExecuteContext context = new ActionObject.ActionObjectExecuteContext();
                    context.eventTarget = targetObject;
                    context.optionalParameters = aolSequence[i].optionalParameters;

                    aolSequence[i].actionList.DoSaveRestore(context);
                }
            }
        }
    }

    /// <summary>
    /// Returns true for a null or empty array; otherwise every condition must evaluate true, and
    /// checking stops at the first failure.
    /// </summary>
    public static bool CheckConditions(ActionObjectCondition[] conditions, ScriptObjectBase forObject) {
        bool returnValue = false;

        if( conditions == null || conditions.Length == 0) {
            returnValue = true;
            return returnValue;
            
        } 

        bool success = true;
        for(int i = 0; i < conditions.Length; ++i) {
            bool conditionResult = conditions[i].Evaluate(forObject);
            if(!conditionResult) {
                success = false;
                break;
            }   
        }

        returnValue = success;
        
        return returnValue;
    }
	
}
