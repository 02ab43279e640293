/*
 * Boots the game once per process. The first loader survives scene loads, starts platform code and
 * options, and runs a coroutine that loads the additive MenuScene when no UIManager exists. That
 * coroutine then tells the UI and then the game that scenes are ready. LoadPrimaryScene swaps
 * gameplay scenes behind a white fade, restores saved object state and sets the game state before
 * fading back in. DoGameReset tears down the persistent managers and statics, then reloads the
 * Entry scene so a new loader starts over.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Utility class for handling initial loading of a scene 
/// Creates all managers and then loads the core UI scene
/// </summary>
public class GameLoader : MonoBehaviour
{
	// use in this base scene to "find" this object by type
	public static string MAIN_SCENE_NAME = "World1";


	/// <summary>
	/// True only while LoadPrimaryScene_Internal waits on the async scene load; static so other
	/// code can check it without an instance.
	/// </summary>
	public static bool loadingPrimaryScene = false;

	/// <summary>
	/// Name of the gameplay scene now loaded, or null after a reset; a load request for this same
	/// name skips the scene load but still restores objects and sets the state.
	/// </summary>
	private string activeGameplayScene;
	private static GameLoader instance;
	/// <summary>
	/// Set false when a primary scene load starts and true once the game state is set, just before
	/// the fade back in begins.
	/// </summary>
	private bool finishedLoading = false;

	// Only appends to save game suffix, does not overwrite it
	public static string debugLoadSuffix = string.Empty;

	public delegate void GameResetDel();
	/// <summary>
	/// Starts with an empty handler so raising it needs no null check even with no subscribers.
	/// </summary>
	public static event GameResetDel OnGameWasReset = delegate { };

	public static GameLoader Instance()
	{
		return instance;
	}

	void Start()
	{
		// A second loader destroys itself so only the first stays; after DoGameReset destroys the
		// old instance, it compares equal to null, so the loader in the reloaded scene takes over.
		if (instance == null)
		{
			instance = this;

			Debug.Log("Game Version: " + GameVersion.GetVersionString());
			
			// this starts up all the platform specific instances. (base class is created if on EDITOR platform)
			Platform.Create();
			
			GameOptions.LoadOptions();
			
			// Only injected into the active scene when it's loaded. Don't have it already if we're the active scene.
			if (gameObject.scene.name != "MenuScene" && activeGameplayScene == null)
			{
				// The scene holding the loader already counts as the gameplay scene, so
				// LoadPrimaryScene on that name won't load it again; MenuScene is excluded because
				// it holds the UI.
				activeGameplayScene = gameObject.scene.name;
			}

			DontDestroyOnLoad(gameObject);
			
			StartCoroutine(LoadSingletonsAndUI());
		}
		else
		{
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Order matters: the save is cleared first, the managers are destroyed, listeners are told
	/// before the statics are reset, then this loader goes and the statics are cleared; passing
	/// loadEntryScene false leaves the current scene in place with no loader.
	/// </summary>
	public static void DoGameReset(bool resetSave, bool loadEntryScene = true)
	{
		if (resetSave)
		{
			CylelinAnalytics.ResetPlaytime();
			SaveGame.Reset();
		}

		// reset all of these
		Instance().activeGameplayScene = null;
		// DestroyImmediate removes these objects now rather than at frame end, before the scene
		// load below runs.
		DestroyImmediate(GardenGame.Instance().gameObject);
		// Only WorldInteraction is null-checked; the other Instance calls here are expected to
		// return objects.
		if (WorldInteraction.Instance())
		{
			DestroyImmediate(WorldInteraction.Instance().gameObject);
		}
		DestroyImmediate(ActionObjectEngine.Instance().gameObject);
		DestroyImmediate(UIManager.Instance().ParentUIObject());
		DestroyImmediate(ObjectPools.Instance().gameObject);

		// Notify listeners
		OnGameWasReset();

		DestroyImmediate(Instance().gameObject);

		// statics
		CinematicCamera.StaticReset();
		CinematicMode.StaticReset();
		GlobalObjectVariables.StaticReset();
		HexGrid.StaticReset();
		WorldInteraction.StaticReset();                 // carry hack
		UI_InventoryDisplay.StaticReset();              // carry hack
		SeedGlow.StaticReset();
		GamePiece.StaticReset();
		MetaArrow.StaticReset();

		// Go to title
		if (loadEntryScene)
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene("Entry");
		}
	}

	public string ActiveGameplayScene()
	{
		return activeGameplayScene;
	}

	/// <summary>
	/// GardenGame is touched first so its persistent object exists, and the extra two frames after
	/// the additive load let Awake run in MenuScene before AllScenesLoaded reaches the UI and then
	/// the game.
	/// </summary>
	IEnumerator LoadSingletonsAndUI()
	{
		// Forcing this instantiate early so we know we have the persistent manager objects correctly set
		var game = GardenGame.Instance();
		
		// Load the core UI Prefabs
		// The UI Scene also contains tons of singleton objects that get used in the other scenes
		//
		// We make this an additive scene and leave it loaded so that our dynamic objects like tutorial text can swap parents
		// to this object instead. Right now they're flattened for memory efficiency
		if (!UIManager.Instance())
		{
			Debug.Log("Loading UI Scene");
			AsyncOperation loader = SceneManager.LoadSceneAsync("MenuScene", LoadSceneMode.Additive);
			while (loader.isDone == false)
			{
				yield return null;
			}

			// wait an extra frame for the Awakes to propagate
			yield return null; yield return null;
		}
		
		// Notify that we're ready to start
		UIManager.Instance().AllScenesLoaded();			// includes some presave from the loaded scene
		
		// Now we're ready for the game to load up data
		game.AllScenesLoaded();

		//We don't want any logs from the editor
		if (!Application.isEditor)
		{
			//This will try to send any unsent logs and start a new one
			CylelinAnalytics.Enable();
		}
		else //We do not want any logs when playing in the editor (it makes it so the server is not swamped)
		{
			CylelinAnalytics.Disable();		
		}
	    CylelinAnalytics.SetGameSpecificStats(EvergardenStats.Instance());

		// One-shot debug path: a non-empty suffix loads that debug save, is cleared so a later
		// loader won't repeat it, and goes straight into World1 with half-second fades.
		if(debugLoadSuffix != string.Empty)
		{
			SaveGame.DebugLoad(debugLoadSuffix);
			debugLoadSuffix = string.Empty;
			
			LoadPrimaryScene("World1", GameState.Meta, 0.5f, 0.5f);
		}
	}

	/// <summary>
	/// Returns at once; the work runs as a coroutine on this persistent loader, so it keeps running
	/// while the old scene unloads.
	/// </summary>
	public void LoadPrimaryScene(string sceneName, GameState loadedState = GameState.Meta, float blendOutOfOldSceneTime = 0.5f, float blendIntoNewSceneTime = 0.5f)
	{
		StartCoroutine(LoadPrimaryScene_Internal(sceneName, loadedState, blendOutOfOldSceneTime, blendIntoNewSceneTime));
	}
	
	/// <summary>
	/// Example with defaults 0.5 and 0.5: the screen whitens over 0.5 s and is held (duration 999),
	/// the scene loads, saved state is restored, four frames pass around SetGameState, then the
	/// white clears over 0.5 s and the fade object is destroyed.
	/// </summary>
	private IEnumerator LoadPrimaryScene_Internal(string sceneName, GameState loadedState, float blendOutOfOldSceneTime, float blendIntONewSceneTime)
	{
		finishedLoading = false;
		
		var fadeObject = Instantiate(Resources.Load("Prefabs/LoadingTransitionCamera")) as GameObject;
		var transitionCamera = fadeObject.GetComponent<ScreenFadeManager>();
		// The fade object must survive the non-additive load below, which unloads the current
		// scenes.
		DontDestroyOnLoad(transitionCamera.gameObject);
		
		var parms = new ScreenFadeParms
		{
			color = Color.white,
			blendInTime = blendOutOfOldSceneTime,
			blendOutTime = 0,
			duration = 999
		};
		transitionCamera.AddScreenFade(parms);
		yield return new WaitForSeconds(blendOutOfOldSceneTime);

		if (activeGameplayScene != sceneName)
		{
			loadingPrimaryScene = true;
			AsyncOperation loader = SceneManager.LoadSceneAsync(sceneName);
			while (loader.isDone == false)
			{
				yield return null;
			}
			activeGameplayScene = sceneName;
			loadingPrimaryScene = false;
		}
        
		// see non-savable objects get re-saved
		UnlockableWorldObject[] unlockedStuff = FindObjectsOfType<UnlockableWorldObject>();
		// Objects in the new scene pull their state back from the save; this also runs when the
		// scene was already loaded.
		foreach (UnlockableWorldObject item in unlockedStuff)
		{
			item.RestoreFromSave();
		}
		ActionObjectExecutor[] executors = FindObjectsOfType<ActionObjectExecutor>();
		for (int i = 0; i < executors.Length; i++)
		{
			executors[i].RestoreFromSave(false);
		}
		
		// force everything else to wait for new scene to instantiate
		yield return null;
		yield return null;

		// load game state
		if (loadedState != GameState.ERROR)
		{
			GardenGame.Instance().SetGameState(loadedState);
		}

		// wait an additional cycle?  I need this for the camera state to work UGH
		yield return null;
		yield return null;
		
		// fade in
		finishedLoading = true;
		
		// The held fade is replaced by one that starts fully white (blendInTime 0) and clears over
		// the given time.
		transitionCamera.StopAllScreenFade();
		parms = new ScreenFadeParms
		{
			color = Color.white,
			blendInTime = 0,
			blendOutTime = blendIntONewSceneTime,
			duration = 0
		};
		transitionCamera.AddScreenFade(parms);
		yield return new WaitForSeconds(blendIntONewSceneTime);

		Destroy(transitionCamera.gameObject);

		// @temp start the challenge if it's finished loading
		if (PCTriGridUnlock.instance != null)
		{
			PCTriGridUnlock.instance.InitalizeChallenge();
		}
	}

	public bool FinishedLoading()
	{
		return finishedLoading;
	}
}
