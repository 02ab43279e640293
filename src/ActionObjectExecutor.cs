using UnityEngine;
using System.Collections;
using System.Collections.Generic;



/// <summary>
/// This is the "action script executor" - when something that should trigger logic happens, use this class to set up
/// what should happen and when it devolves. What we have are basically several sets of ActionListParameterPairs (AOL) which contain
/// pairs referencing MetaAction System's ActionObjectLists. Each ActionObjectList (AOL) has a list of ActionObjects that should be executed
/// ActionObjects are generally small scripts to do specific functionality (ie: camera controls)
/// 
/// So: actionScriptExecutor-> ActionObjectList(AOL) -> ActionObjectList (also an ActionObject) -> multiple ActionObjects(real work happens here)
/// Normally there's one actionList that gets executed on every notified event, but there are additional lists for each GameplayEventType that can
/// be referenced when that event is raised.
/// </summary>


public class ActionObjectExecutor : ScriptObjectBase {
    // PROPERTIES: ------------------------------------------------------------------
    public static Dictionary<string, ActionObjectExecutor> allExecutors = new Dictionary<string, ActionObjectExecutor>();

    public ActionObjectCondition[] conditions;

    public ActionListParameterPair[] actionListSequence;

    public bool nonPersistent = false;

    int globalExecutorsRunning = 0;

    bool restoredSaveState = false;
    bool executedAnyEvents = false;

    [Tooltip("If restoring actions, wether to check conditions on the AOLs or just force execute them. Having condition checking on will allow you to run restore only actions, but isn't as reliable (use with caution)")]
    public bool checkConditionsOnSaveRestore = false;
    
    [System.Serializable]
    public struct EventTrigger {
        public GameplayEventType eventType;
        public ActionListParameterPair[] aols;
    }
    public EventTrigger[] eventTriggers;

    // GET/SET: ------------------------------------------------------------------------------  
    public void RestoreFromSave(bool forceUnlock) {

        if(nonPersistent == true) {
            return;
        }

        if (!restoredSaveState) {
            RestoreSaveStates(forceUnlock);
        }

        restoredSaveState = true;
    }

    public bool IsUnlocked() {
        int saveVal = SaveGame.GetInt(SaveKey(-1), 0);
        return saveVal == 1;
    }

    public bool IsRestored() {
        return restoredSaveState;
    }

    public void Relock() {
        SaveGame.SetInt(SaveKey(-1), 0, false);
        executedAnyEvents = false;
    }

    // METHODS: -----------------------------------------------------
    private void RestoreSaveStates(bool forceUnlock) {
        bool wasUnlockedInSave = SaveGame.GetInt(SaveKey(-1), 0) == 1;
                
        //or... if it was unlocked and re-executed an event (action script executor was designed back when beats were repeatable)
        //then this state has been locked into save before - else old beats freak out when they work past that event: It's all hacks down from here
        if(wasUnlockedInSave || forceUnlock) {
            executedAnyEvents = true;    
            ActionObjectEngine.Instance().ExecuteAOLSaveRestore(actionListSequence, this, checkConditionsOnSaveRestore);

            //HACK: For legacy actions that are still active in Beat 2 - we don't want to re-execute actions
            //lock this action in save state if it doesn't exist already.
            if (!wasUnlockedInSave) {
                SaveGame.SetInt(SaveKey(-1), 1, false);
            }
        }

        //Execute any GameplayEvents that happened in this scene:
        for(int i = 0; i < eventTriggers.Length; ++i) {            
            if(SaveGame.GetInt(SaveKey(i), 0) == 1) {
                ActionObjectEngine.Instance().ExecuteAOLSaveRestore(eventTriggers[i].aols, this);
                executedAnyEvents = true;    //HACK
            }
        }
    }

    public void NotifyEventTriggered(GameplayEventType type) {

        for(int i = 0; i < eventTriggers.Length; i++) {

            if(eventTriggers[i].eventType == type) {
                SaveGame.SetInt(SaveKey(i), 1, true);

                ActionObjectEngine.Instance().StartCoroutine(ActionObjectEngine.Instance().ExecuteAOLListWithParameters(eventTriggers[i].aols, this));

                executedAnyEvents = true;
            }
        }
    }

    /// <summary>
    /// Begin actions for on-load only (if not restoring). Return coroutine if you wanna check when they're done
    /// </summary>
    public Coroutine Execute() {

        if (actionListSequence.Length == 0) {
            Debug.LogError("ActionObjectExecutor didn't have an actionListSequence!", this.gameObject);
            return null;
        } 

        if(ActionObjectEngine.CheckConditions(conditions, this)) {
            return ActionObjectEngine.Instance().StartCoroutine(DoExecute());
        }
        return null;
        
    }

    IEnumerator DoExecute() {
        
        executedAnyEvents = true;

        SaveGame.SetInt(SaveKey(-1), 1, true);
        yield return ActionObjectEngine.Instance().StartCoroutine(ActionObjectEngine.Instance().ExecuteAOLListWithParameters(actionListSequence, this));
    }

   
    public void OnMouseDown() {

        if (!WorldInteraction.IsNonInteractiveMode) {
            if(!MetaWorldCamera.Instance().IsDoingBlend) {
                NotifyEventTriggered(GameplayEventType.OnMouseClick);
            }
        }
    }

    public void OnMouseEnter() {
        if(!WorldInteraction.IsNonInteractiveMode) {
            NotifyEventTriggered(GameplayEventType.OnMouseEnter);
        }
    }

    public void OnMouseExit() {
        if (!WorldInteraction.IsNonInteractiveMode) {
            NotifyEventTriggered(GameplayEventType.OnMouseExit);
        }
    }

    public virtual void Start() {
    }

    void OnDisable() {
    }

    string SaveKey(int eventTypeIndex) {
        return SaveKey() + eventTypeIndex;
    }

    string SaveKey() {
        return this.gameObject.scene.name + this.gameObject.name;
    }


    public bool HasExecutedAnyEvents() {
        return executedAnyEvents;
    }
    
}
