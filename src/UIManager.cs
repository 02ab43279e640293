/*
 * Central controller for the UI. It keeps one UIManager reachable through Instance(), and it
 * switches the screen objects on and off as the game state changes. It also holds a short player
 * message that other UI reads through its properties and the onPlayerMessageChanged event.
 * AllScenesLoaded must run before state changes reach OnGameStateChanged. That handler hides the
 * old state's screens and then asks SetActiveScreensFromState for the new ones, and cinematic mode
 * blocks that second step. Static helpers handle child objects and defer an action to the end of
 * the frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using UnityEngine.SceneManagement;

public class UIManager : MonoBehaviour 
{
    public Transform tempObjectParent;

    [NonSerialized]
    public string [] levelNames;
    
    private string currentPlayerMessage;
    private Color currentPlayerMessgeColor;
    private int currentPlayerMessageID;
    public Camera UICamera;
    public delegate void PlayerMessageChanged();
    /// <summary>
    /// Starts with an empty handler, so the event is never null and can be raised without a check
    /// even when nobody listens.
    /// </summary>
    public event PlayerMessageChanged onPlayerMessageChanged = delegate{};

    /// <summary>
    /// True only while cinematic mode hides the HUD; while it is set, SetActiveScreensFromState
    /// turns nothing on.
    /// </summary>
    private bool cinematicModeActive = false;
    
    // Monobehavior UI scripts
    private GardenGame game;
    public UIScreen_Launch screen_launch;
    public UIScreen_Playing screen_playing;
    public UIScreen_GameOver screen_GameOver;
    public UIScreen_Meta screen_meta;
    public UIScreen_MetaInventory screen_metaInventory;
    public UIScreen_TextOverlay screen_TextOverlay;
    public UIScreen_UnlockOverlay screen_UnlockOverlay;
    public UIScreen_PowerupInventory screen_Powerups;
    public UIScreen_BugReport screen_BugReport;
    public UIScreen_Pause screen_Paused;
    public UIScreen_Dialog screen_Dialog;
    public UIScreen_Leaderboard screen_Leaderboard;
    public UI_ScreenOptions screen_Options;
    public UIScreen_GameplayModes screen_gamePlayModes;

    static UIManager instance;
    /// <summary>
    /// Looks the manager up with FindObjectOfType on first use and caches it; a destroyed instance
    /// compares false, so a later call searches again.
    /// </summary>
    static public UIManager Instance()
    {
        if (!instance)
        {
            instance = FindObjectOfType<UIManager>();
        }

        return instance;
    }

    public string CurrentPlayerMessage
    {
        get
        {
            return currentPlayerMessage;
        }
    }

    public Color CurrentPlayerMessageColor
    {
        get
        {
            return currentPlayerMessgeColor;
        }
    }

    private void Start()
    {
		// DontDestroyOnLoad only works on a root object, so the whole UI hierarchy from its
		// topmost parent is kept across scene loads.
		DontDestroyOnLoad(ParentUIObject());

        // When play starts in the editor with no GameLoader present, one is created and told to
        // load "Entry" at the launch screen.
        if (Application.isEditor)
        {
            //Check if gameloader exists. if not, create and make it load the gamescene
            GameLoader loader = FindObjectOfType<GameLoader>();
            if (!loader)
            {
                loader = new GameObject("GameLoader").AddComponent<GameLoader>();
                loader.LoadPrimaryScene("Entry", GameState.LaunchScreen);
            }
        }

        // When the scenes hold more than one AudioListener, the UI camera's own listener is
        // removed so the others remain.
        if (FindObjectsOfType(typeof(AudioListener)).Length > 1)
        {
            AudioListener listener = UICamera.GetComponent<AudioListener>();
            if (listener)
            {
                Destroy(listener);
            }
        }
    }

    public void AllScenesLoaded()
    {
        game = GardenGame.Instance();

        // Screens only follow the game state after this subscription, so this must run once the
        // game exists; calling it twice would subscribe twice.
        game.OnGameStateChange += OnGameStateChanged;
    }

    public void SetCinematicModeActive(bool active, bool hideHUD)
    {
        // The flag is written before the branch, so leaving cinematic mode clears it first and
        // SetActiveScreensFromState can then restore the screens for the current state.
        cinematicModeActive = active && hideHUD;
        if (active && hideHUD)
        {
            this.screen_playing.gameObject.SetActive(false);
            this.screen_meta.gameObject.SetActive(false);
        }
        else
        {
            SetActiveScreensFromState(GardenGame.Instance().mGameState);
        }
    }

    /// <summary>
    /// Works in three steps: hide what the old state showed, show what the new state needs, then do
    /// per-state setup. For example, going from Playing to GameOver hides the playing and mode
    /// screens, then turns the mode screen back on.
    /// </summary>
    public void OnGameStateChanged (GameState oldState, GameState newState)
    {
        switch (oldState)
        {
            case GameState.LaunchScreen:
                this.screen_launch.gameObject.SetActive(false);
                break;
            case GameState.Playing:
                this.screen_playing.gameObject.SetActive(false);
                this.screen_gamePlayModes.gameObject.SetActive(false);
                break;
            case GameState.Meta:
                this.screen_meta.gameObject.SetActive(false);
                this.screen_gamePlayModes.gameObject.SetActive(false);
                break;
            case GameState.GameOver:
                this.screen_GameOver.gameObject.SetActive(false);
                break;

            case GameState.PregamePowerupSelect:
                // The powerup screen fades itself out rather than being switched off here.
                this.screen_Powerups.DoFadeOut();
                break;
        }

        SetActiveScreensFromState(newState);

        switch (newState)
        {
            case GameState.PregamePowerupSelect:
                this.screen_playing.InitializePlayScreen();
                break;
            case GameState.Playing:
                break;
            case GameState.GameOver:
                break;
            case GameState.GameOver_WrapUp:
                // This runs whatever the previous state was, so the game over screen is hidden on
                // wrap-up even when the first switch did not hide it.
                this.screen_GameOver.gameObject.SetActive(false);
                break;
        }
    }

    private void SetActiveScreensFromState (GameState state)
    {
        if (cinematicModeActive)
        {
            return;
        }
        switch (state)
        {
            case GameState.LaunchScreen:
            ActivateScreen(this.screen_launch.gameObject);
                break;
            case GameState.Playing:
            ActivateScreen(this.screen_playing.gameObject);
                this.screen_gamePlayModes.gameObject.SetActive(true);
                break;
            case GameState.GameOver:
                this.screen_gamePlayModes.gameObject.SetActive(true);
                break;

            case GameState.GameOver_WrapUp:
                this.screen_gamePlayModes.gameObject.SetActive(true);
                break;
            case GameState.Meta:
            ActivateScreen(this.screen_meta.gameObject);
                this.screen_gamePlayModes.gameObject.SetActive(true);
                break;

            case GameState.PregamePowerupSelect:
            // The powerup and playing screens are both shown for this state.
            ActivateScreen(this.screen_Powerups.gameObject);
            ActivateScreen(this.screen_playing.gameObject);
                break;
        }
    }

    public void ActivateScreen(GameObject screen)
    {
        screen.SetActive(true);
        // DontRequireReceiver lets a screen without a NotifyActivated method be activated without
        // an error; any component on the screen object that has the method receives it after
        // activation.
        screen.SendMessage("NotifyActivated", SendMessageOptions.DontRequireReceiver);
    }

    public void ActivateMetaInventoryScreen()
    {
        ActivateScreen(screen_metaInventory.gameObject);
    }

    public void DeactivateMetaInventoryScreen()
    {
    }

    public GameObject ParentUIObject()
    {
        Transform t = this.transform;
        // Climbs parents until none is left and returns the root object of this hierarchy.
        while (t.transform.parent)
        {
            t = t.transform.parent;
        }

        return t.gameObject;
    }

    public static void DeleteAllChildren(GameObject o)
    {
        int childCount = o.transform.childCount;
        for (int i = childCount - 1; i >= 0; i--)
        {
            Destroy(o.transform.GetChild(i).gameObject);
        }
        // Destroy only takes effect at the end of the frame, so DetachChildren empties the
        // transform at once and childCount reads 0 for the rest of this frame.
        o.transform.DetachChildren();
    }

    public static void SetAllChildLayers(Transform t, int layer)
    {
        // GetComponentsInChildren includes t itself but by default skips inactive children, which
        // keep their old layer.
        Transform[] trans = t.GetComponentsInChildren<Transform>();
        foreach(Transform tr in trans)
        {
            tr.gameObject.layer=layer;
        }
    }

    /// <summary>
    /// The id tags the message, so a timed cancel only clears it if no other id has replaced it.
    /// For example, message A with id 1 for 3 s, then message B with id 2 at 1 s, leaves B showing
    /// when A's timer fires. A forTime of zero or less keeps the message until it is replaced.
    /// </summary>
    public void SetPlayerMessage(string msg, float forTime, Color overrideColor, int id =0)
    {
        currentPlayerMessage = msg;
        currentPlayerMessgeColor = overrideColor;
        currentPlayerMessageID = id;

        if (forTime > 0)
        {
            StartCoroutine(CancelPlayerMessageAfterTime(forTime, id));
        }

        onPlayerMessageChanged();
    }

    IEnumerator CancelPlayerMessageAfterTime (float time, int id)
    {
        yield return new WaitForSeconds(time);
        CancelPlayerMessage(id);
        // The event fires after the timer even when the id no longer matched and nothing was
        // cleared.
        onPlayerMessageChanged();
    }

    void CancelPlayerMessage(int id)
    {
        if (currentPlayerMessageID == id)
        {
            currentPlayerMessage = string.Empty;
        }
    }

    /// <summary>
    /// Debug.isDebugBuild is true in the editor and in development builds, so the debug screen is
    /// unavailable in release builds.
    /// </summary>
    bool AllowDebugScreen()
    {

        bool debugButtonAllowed = false;
        debugButtonAllowed = Debug.isDebugBuild;

        return debugButtonAllowed;
    }

    public void PressedDebugScreen()
    {
        if (AllowDebugScreen())
        {
            TurnOnDebugScreen();
        }
    }

    void TurnOnDebugScreen()
    {
        Debug.Log("TurnOnDebugScreen");
        // Adds DebugScreen to the main camera at most once; a later request finds the existing
        // component.
        DebugScreen debugScreen = Camera.main.gameObject.GetComponent<DebugScreen>();
        if (!debugScreen)
        {
            Camera.main.gameObject.AddComponent<DebugScreen>();
        }
    }
  
    void Update()
    {
        if (AllowDebugScreen())
        {
            // Left Alt must already be held when D goes down.
            if ((Input.GetKeyDown(KeyCode.D)) && (Input.GetKey(KeyCode.LeftAlt)))
            {
                TurnOnDebugScreen();
            }
        }
    }  

    public void SetPaused(bool paused)
    {
        // Only shows or hides the pause screen; no other pause state is changed here.
        screen_Paused.gameObject.SetActive(paused);        
    }

    /// <summary>
    /// The coroutine runs on the manager instance, so that object must exist and be active; func
    /// then runs after the current frame has rendered.
    /// </summary>
    static public void CallFunctionAtEndOfFrame(Action func)
    {
        Instance().StartCoroutine(Instance().CallFunctionAtEndOfFrameInternal(func));
    }

    IEnumerator CallFunctionAtEndOfFrameInternal(Action func)
    {
        yield return new WaitForEndOfFrame();
        func();
    }
}
