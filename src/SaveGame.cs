/*
 * Keeps the game's save data as static int and string dictionaries and writes them through the
 * Platform save and load calls, serialized with a ProtoBuf SaveFileSerializer. init must run
 * before any getter or setter. Loading is asynchronous: OnLoadComplete replaces the dictionaries,
 * checks the stored "gameversion" and sets initialized. Setters mark the data dirty and call
 * TrySave. TrySave skips writing during the tutorial unless forced and writes at most once per
 * saveRate seconds. Debug helpers read and write a local file directly, and Reset and UnlockAll
 * rebuild the save from scratch.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public class SaveGame : MonoBehaviour
{
    /// <summary>
    /// Stored under the "gameversion" key. A loaded save holding any other value is wiped by Reset
    /// in OnLoadComplete.
    /// </summary>
    static int globalSaveVersion = 3;

    #region public entry points    
    /// <summary>
    /// Until a load has completed, each call replaces both dictionaries with empty ones and starts
    /// another Platform load. Values set before OnLoadComplete runs are replaced by the loaded
    /// data.
    /// </summary>
    public static void init(){
        saveFileLocation = SAVE_FILE_NAME;

        if(!initialized){
            intValues = new Dictionary<string, int>();
            stringValues = new Dictionary<string, string>();
            Load();
        }
    }

    public static void SetString(string key, string value){
        stringValues[key] = value;
        dirty = true;
        TrySave();
    }

    public static string GetString(string key, string defaultVal = null){
        string ret;
        return stringValues.TryGetValue(key, out ret) ? ret : defaultVal;
    }

    public static void SetInt(string key, int val, bool doSave = true){
        intValues[key] = val;
        if(doSave)
        {
            dirty = true;
            TrySave();
        }
    }

    public static int GetInt(string key, int defaultVal){
        int ret;
        if(intValues.TryGetValue(key, out ret ))
        {
            return ret;
        }
        return defaultVal;
    }

    /// <summary>
    /// Returns false and leaves retValue unchanged both when the key is absent and when its stored
    /// value is -99999. Any other value is copied out and true is returned.
    /// </summary>
    public static bool TryGetInt(string key, ref int retValue){
        int retVal = 0;
        if(!intValues.TryGetValue(key, out retVal))
        {
            return false;
        }
        if(retVal != -99999)
        {
            retValue = retVal;
            return true;
        }
        return false;
    }

    public static void Load(){      
        Platform.Get().Load(saveFileLocation, OnLoadComplete);        
    }

    /// <summary>
    /// force bypasses only the tutorial check; the dirty flag and the saveRate window still apply.
    /// Example: a save at time 10.0 and a change at 10.3 leave dirty set and return here, so that
    /// change is written only by a later TrySave call at 10.5 or after.
    /// </summary>
    public static void TrySave(bool force = false){
        if(GlobalSceneState.GetInstance().IsTutorial() && !force)
        {
            return;
        }

        if(!dirty || Time.time - lastSave < saveRate)
        {
            return;
        }

        // Copies both dictionaries into a fresh SaveFile, so the serialized snapshot is separate
        // from the live dictionaries.
        SaveFile save = new SaveFile();
        
        foreach (var key in intValues.Keys)
        {
            save.intValues[key] = intValues[key];
        }

        foreach (var key in stringValues.Keys)
        {
            save.stringValues[key] = stringValues[key];
        }
        
        try{
            MemoryStream stream = new MemoryStream();
            ProtoBuf.Meta.TypeModel serializer = new SaveFileSerializer();
            serializer.Serialize(stream, save);
            stream.SetLength(stream.Position);            
            byte[] filestream = stream.ToArray();
            Platform.Get().Save(saveFileLocation, filestream, OnSaveComplete);
        }
        catch (Exception e){
            Debug.LogError( "DoSaveLocal Exception: " + e.Message);
        }

        // These are updated even when the catch block ran, so a failed write is not retried until
        // another change marks the data dirty.
        lastSave = Time.time;
        dirty = false;
    }

    /// <summary>
    /// Reads persistentDataPath/debug_save&lt;suffix&gt;.bin straight from disk and passes it to
    /// the normal load callback, so the version check and Reset apply to it too.
    /// </summary>
    public static void DebugLoad(string fileSuffix){
        string savePath = Application.persistentDataPath + "/debug_save" + fileSuffix + ".bin";
        FileStream fileStream = File.OpenRead(savePath);
        byte[] buffer = new byte[fileStream.Length];
        fileStream.Read( buffer, 0, (int)fileStream.Length );
        fileStream.Close();
        OnLoadComplete(buffer, savePath);
    }

    /// <summary>
    /// Writes to the same debug path as DebugLoad, regardless of the dirty flag, tutorial state or
    /// throttle.
    /// </summary>
    public static void DebugSave(string fileSuffix){
        SaveFile save = new SaveFile();        
        foreach (var key in intValues.Keys)
        {
            save.intValues[key] = intValues[key];
        }

        foreach (var key in stringValues.Keys)
        {
            save.stringValues[key] = stringValues[key];
        }

        string savePath = Application.persistentDataPath + "/debug_save" + fileSuffix + ".bin";

        try{
            MemoryStream stream = new MemoryStream();
            ProtoBuf.Meta.TypeModel serializer = new SaveFileSerializer();
            serializer.Serialize(stream, save);
            stream.SetLength(stream.Position);            
            Debug.Log("STREAM LEGTH: " + stream.Length + " BUFFER LENGTH " + stream.ToArray().Length );
            byte[] filestream = stream.ToArray();
            FileStream fileStream = File.Create(savePath);
            fileStream.Write(filestream, 0, filestream.Length);
            fileStream.SetLength(filestream.Length);
            fileStream.Close();
            stream.Close();
        }
        catch (Exception e){
            Debug.LogError( "DoSaveLocal Exception: " + e.Message);
        }
    }
    #endregion

    #region callbacks    
    private static void OnSaveComplete(string filename){        
        if(Debug.isDebugBuild)
        {
            Debug.Log("Save complete " + filename);
        }        
    }

    static bool initialized = false;

    private static void OnLoadComplete(byte[] data, string filename){
        SaveFile ret = new SaveFile();
        // A null or empty result counts as a new save: only "gameversion" is written. Dictionaries
        // are replaced only by sections that deserialized as non-null.
        if (data != null && data.Length != 0) {
            MemoryStream stream = new MemoryStream(data);                
            stream.SetLength(data.Length);
            try {
                var model = new SaveFileSerializer();
                model.Deserialize(stream, ret, typeof(SaveFile));                
            } catch(Exception e) {
                Debug.LogWarning("Deserialize Exception when reading " + filename + "!! " + e.ToString());
                stream.Close();
            }
            stream.Close();
            if (ret.intValues != null)
                intValues = ret.intValues;
            if (ret.stringValues != null)
                stringValues = ret.stringValues;

            // A file without "gameversion" defaults to the current version and is kept. A file
            // storing 2 while globalSaveVersion is 3 is reset.
            int currentGameSaveVersion = GetInt("gameversion", globalSaveVersion);
            if(currentGameSaveVersion != globalSaveVersion)
            {
            	Debug.Log("VERSION MISMATCH RESETTING SAVE");
            	Reset();
            }

            Debug.Log("Successfully loaded. Save game entries: " + (intValues.Count + stringValues.Count));
        }else{        
			SetInt("gameversion", globalSaveVersion);
		}

        initialized = true;
    }

    public struct SaveIntPair
    {
        public string key;
        public int value;
    }

    public struct SaveStringPair
    {
        public string key;
        public string value;
    }
    #endregion    

    /// <summary>
    /// Each SetInt calls TrySave. Within one saveRate window usually only the first call writes,
    /// and the rest stay dirty until a later save.
    /// </summary>
    public static void SetTutorialSaveKeys(){
        SetInt("World1PlanterCollectionUnlockIntroUnlock_AOE", 1);
        SetInt("World1IntroUnlock_AOE-1", 1);
        SetInt("numRoundsStarted", 3);
        SetInt("inv_RedTriGemPickup", 3);
        SetInt("board1Tut1a", 1);
        SetInt("board1Tut1b", 1);
        SetInt("board1Tut1c", 1);
        SetInt("board1Tut2", 1);
        SetInt("board1Tut3", 1);
        SetInt("finishedTutorial", 1);
        SetInt("World1TutorialTakedown_AOE-1", 1);
        SetInt("introComplete", 1);
        SetInt("World1IntroSetup_AOE-1", 1);
        SetInt("World1TutorialSetup_AOE-1", 1);
        SetInt("World1Board1_FenEnergy_AOE-1", 1);     
        SetInt("World1Board1_Unlock_AOE-1", 1);  
        SetInt("guideCreature", 1);      
        SetInt("World1PlanterCollectionUnlockIntroUnlock_AOE0gems", 1);
        SetInt("World1NavNode_PathA(1)", 1);
        SetInt("fenEnergy", 30000);
    }

    /// <summary>
    /// Starts from a Reset, so all earlier progress is lost. It then unlocks every NavNode in the
    /// scene, writes the tutorial keys and adds one of each power-up item not already owned.
    /// unlockAllNodes is always set; unlockAll is set only when navNodesOnly is false.
    /// </summary>
    public static void UnlockAll(bool navNodesOnly){
        Reset();
        NavNode[] nodes = FindObjectsOfType<NavNode>();
        
        for(int i = 0; i < nodes.Length; ++i)
        {
            nodes[i].DoUnlock(true);
        }

        SetTutorialSaveKeys();

        GardenGame garden = GardenGame.Instance();
        if(garden)
        {
            for(int i = 0; i < garden.allPowerupItems.Length; ++i)
            {                
                if(!garden.powerupInventory.HasAtLeastOne(garden.allPowerupItems[i]))
                {                                        
                    garden.powerupInventory.TryAddItem(garden.allPowerupItems[i], Vector3.zero, true);                    
                }
            }
        }

        unlockAll = !navNodesOnly;
        unlockAllNodes = true;
        if(garden)
        {
            garden.ReloadInventories();
        }
    }

    /// <summary>
    /// Clears both dictionaries and deletes the cloud copy, then stores the current version and
    /// forces a save. The write still obeys the saveRate window.
    /// </summary>
    public static void Reset(){        
        intValues.Clear();
        stringValues.Clear();        
        Platform.Get().DeleteCloudFile(saveFileLocation);        
        SetInt("gameversion", globalSaveVersion);
        TrySave(true);
    }

    public static void DebugPrintValues(){
        Debug.Log("int values: ");
        foreach(var item in intValues)
        {
            Debug.Log(item.Key + ":" + item.Value);
        }
        Debug.Log("string vlaues: ");
        foreach(var item in stringValues)
        {
            Debug.Log(item.Key + ":" + item.Value);
        }        
    }

    #region private members
    static Dictionary<string, int> intValues = new Dictionary<string, int>();
    static Dictionary<string, string> stringValues = new Dictionary<string, string>();
    /// <summary>
    /// Starts true, and lastSave starts at 0, so a TrySave before Time.time reaches 0.5 writes
    /// nothing.
    /// </summary>
    static bool dirty = true;
    static float saveRate = 0.5f;
    static string saveFileLocation;
    const string SAVE_FILE_NAME = "ever_save.bin";
    public static bool unlockAll = false;  
    public static bool unlockAllNodes = false;
    static float lastSave = 0.0f;
    #endregion
}
