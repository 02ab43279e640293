using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public abstract class ActionObject : ScriptableObject {

    // PROPERTIES: ------------------------------------------------------------------

    [HideInInspector]
    public bool runAsyncronously = false;
    
    // GET SET: ------------------------------------------------------------------------------  

    protected ActionObject() { }

	// MAIN METHODS: -----------------------------------------------------

    /// <summary>
    /// Overridable method so child classes can record whether some custom condition in the action object is met
    /// before it will be executed by the ActionObjectEngine.
    /// </summary>
    public virtual bool MeetsRequirements(ScriptObjectBase forObject) {
        return true;
    }

    public override string ToString() {
        return GetType().ToString();
    }

    protected UnityEngine.Object FindObjectFromContext(ActionObject.ActionObjectExecuteContext context, string parameterName) {

        string child = null;

        //Do we have an '/' so we can look for a child object?
        if(parameterName.Contains("/")) {
            string[] splitParams = parameterName.Split(new char[] { '/'}, 2);
            parameterName = splitParams[0];
            child = splitParams[1];
        }


        UnityEngine.Object outputObj = null;

        if (!String.IsNullOrEmpty(parameterName)) {

            // Check for scene loader specific parameters (and overriden optional parameters) first
            if (context.dynamicParameters != null) {

                for (int i = 0; i < context.dynamicParameters.Count; ++i) {
                    if (context.dynamicParameters[i].name == parameterName) {
                        outputObj = context.dynamicParameters[i].parm;
                        break;
                    }
                }
            }
            if (outputObj == null && context.eventTarget != null) { // Get from event target, which might store it's own parameters too (like a CameraNode can store a virtual camera name parameter)
                outputObj = context.eventTarget.GetNamedParameter(parameterName);
            }
            if (outputObj == null && context.optionalParameters != null) {

                for (int i = 0; i < context.optionalParameters.Length; ++i) {
                    if (context.optionalParameters[i].name == parameterName) {
                        outputObj = context.optionalParameters[i].parm;
                        break;
                    }
                }
            }
            if (outputObj == null) {
                outputObj = GlobalObjectVariables.GetGameVariable(parameterName);
            }
        } else {
            outputObj = context.eventTarget.gameObject;
        }

        if(outputObj && !String.IsNullOrEmpty(child) ) {
            //Try to find game object, and then the child of it, else we can't find it!
            GameObject go = outputObj as GameObject;

            if(go) {

                Transform t = go.transform.Find(child);

                if(t) {
                    outputObj = t.gameObject;
                } else {
                    Debug.LogWarning(string.Format("ActionObject{0} couldn't find child of {1} called {2}", this.name, go, child));
                    outputObj = null;
                }
            } else {
                outputObj = null;
            }
        }


        return outputObj;
    }


    // Each action object can support save/restore by overriding this.
    // context param is identical to running Execute()
    public virtual void DoSaveRestore(ActionObject.ActionObjectExecuteContext context) { }


    /// <summary>
    /// Offline hack so we can reference all action types including prefabs in action object lists.
    /// </summary>
    public static Type[] allActionTypes = {
        typeof(AO_ActivateDeactivate),
        typeof(AO_AddTurns),
        typeof(AO_AmbientAndPostOverride),
        typeof(AO_AmbientAndPostOverride_End),
        typeof(AO_AnimationTrigger),
        typeof(AO_CameraOverride),
        typeof(AO_CameraOverrideEnd),
        typeof(AO_CameraSetNode),
        typeof(AO_CinematicMode),
        typeof(AO_Delay),
        typeof(AO_DestroyObject),
        typeof(AO_ExecuteAOL),
        typeof(AO_GamePieceActionCount),
        typeof(AO_HeadLook),
        typeof(AO_LoadScene),
        typeof(AO_MoveObject),
        typeof(AO_PlaySound),
        typeof(AO_PostProcessOverride),
        typeof(AO_PostProcessEnd),
        typeof(AO_ScreenFade),
        typeof(AO_Screenshake),
        typeof(AO_SendMessage),
        typeof(AO_SetIsTutorial),
        typeof(AO_SetSaveKeyValue),
        typeof(AO_SpawnObject),
        typeof(AO_SpawnInventoryItem),
        typeof(AO_StartGame),
        typeof(AO_TriggerAOLExecutor),
        typeof(AO_SwapMaterial),
        typeof(AO_TextDisplay),
        typeof(AO_TextScreenOverlay),
        typeof(AO_ThoughtBubble),
        typeof(AO_ThoughtBubbleEnd),
        typeof(AO_UnlockItem),
        typeof(AO_UnlockNavNode),
        typeof(AO_UnlockScreenOverlay),
        typeof(AO_UnlockAchievement),
        typeof(ActionObjectList)
    };

    public class ActionObjectExecuteContext {
        public ScriptObjectBase eventTarget;
        public ActionObjectParameter[] optionalParameters;

        /// <summary>
        /// For dynamic parameters that reference targets on the event that triggered the ActionObject
        /// </summary>
        public List<ActionObjectParameter> dynamicParameters;

    };

    public abstract System.Collections.IEnumerator Execute(ActionObject.ActionObjectExecuteContext context);

    public abstract bool CanRunAsync();


}
