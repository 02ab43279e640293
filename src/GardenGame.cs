/*
 * Central persistent game object. Instance finds or creates it, Awake spawns the audio manager,
 * and AllScenesLoaded then loads the meta and powerup inventories, enters LaunchScreen and reads
 * saved energy. SetGameState triggers audio events and notifies OnGameStateChange listeners.
 * Update handles Escape pausing and calls SaveGame every frame, and in debug builds offers
 * keyboard cheats for spawning items and for saving or reloading with suffixed saves.
 */
using UnityEngine;
using DG.Tweening;
using System.IO;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.Audio;

[System.Serializable]
public struct GridLocation
{
	public int mRow;
	public int mCol;

	public GridLocation(int row, int col)
	{
		mRow = row;
		mCol = col;
	}
}

public struct GameMove
{
	public int startPieceIdx;
	public int targetPieceIdx;

	public GameMove(int startIdx, int targetIdx)
	{
		startPieceIdx = startIdx;
		targetPieceIdx = targetIdx;
	}
}

public class GardenGame : MonoBehaviour
{
    public static string USER_DEFAULT_WORLD_DIR = "User World Directory";
	public TextMesh scoreTextPrefab;

	public AudioClip mPlaceItemClip;

	public bool dailyChallengeComplete = false;

	public GamePiece mDebugPrefab;
	/// <summary>
	/// Update maps keys 0 to 9 onto this array by index, so with five slots only keys 0 to 4 can
	/// spawn anything.
	/// </summary>
	public GamePieceDefinition[] mDebugCheatItems = new GamePieceDefinition[5];

	#region Board Prefab Settings
	public GameObject hintArrowPrefab;
	public GameObject hintArrow_CommitPrefab;
	public GameObject validTargetHighlightPrefab;
	public GameObject hoverHighlightPrefab;
	public GameObject patternHighlightPrefab;

	public GameObject fx_plantHarvestPrefab;
	public GameObject fx_plantGrowthPrefab;
	public GameObject fx_plantMagicGrowthPrefab;
	public GameObject fx_plantDestroyPrefab;
	public GameObject fx_grassCutPrefab;
	public GameObject fx_ringBonusPrefab;

	public GameObject fx_InventoryAddFail;
	public GameObject fx_GemTargetHightlight;
	public GameObject fx_GemTargetHoverHighlight;

	public GameObject gemTableFilledPrefab;

	public GamePiece_Pickup pickupPrefab;
	public GemTableDragTarget dragTargetPrefab;

	public GameDefinition defaultGameDef;

	public Material mosaicGemCompletedMaterial;
	#endregion Board Prefab Settings

	#region Inventory Settings

	public GamePieceDefinition[] allMetaInventoryItemPossibilities;

    public GamePieceDefinition[] allPowerupItems;

	public PatternCollection patterns;

	#endregion Inventory Settings


	public LineRenderer bonusLineRendererFXPrefab;

	public AudioManager audioManagerPrefab;
	[NonSerialized]
    public AudioManager audioManager;

	public delegate void GameStateChange(GameState prevState, GameState state);
    /// <summary>
    /// Starts with an empty handler so the event can be invoked without a null check.
    /// </summary>
    public event GameStateChange OnGameStateChange = delegate { };

	public GameState mGameState;

	public UnityEngine.Audio.AudioMixerGroup defaultMixerGroup;

	public UnityEngine.Audio.AudioMixerGroup sfxMixerGroup;

	public UnityEngine.Audio.AudioMixerGroup musicMixerGroup;

	public UnityEngine.Audio.AudioMixer audioMixer;

	[NonSerialized]
	public Inventory metaInventory;
	
	public Inventory powerupInventoryPrefab;
	[NonSerialized]
    public Inventory powerupInventory;


    private int fenEnergy = 0;


	static GardenGame instance;

	public static GardenGame Instance()
	{
		// Unity's overloaded check treats a destroyed instance as missing, so a new one is then
		// found or created.
		if (!instance)
		{
			// An object already in the scene is preferred. Only the copy made from the Resources
			// prefab is marked to survive scene loads.
			instance = FindObjectOfType<GardenGame>();
			if (!instance)
			{
                string pfbPath = "Prefabs/GameState";
                GameObject gameStatePFB = (GameObject)Resources.Load(pfbPath);
				GameObject instGO = GameObject.Instantiate(gameStatePFB);
				instance = instGO.GetComponent<GardenGame>();
				DontDestroyOnLoad(instance.gameObject);
			}
		}
		return instance;
	}

	public void Awake()
	{
		audioManager = GameObject.Instantiate(audioManagerPrefab.gameObject).GetComponent<AudioManager>();
		DontDestroyOnLoad(audioManager.gameObject);
		audioManager.Init();
	}

	public void AllScenesLoaded()
	{
		// The meta inventory is a component on this same object, while the powerup inventory is a
		// separate instance parented under it.
		metaInventory = GetComponent<Inventory>();
		metaInventory.LoadInventory(allMetaInventoryItemPossibilities, true);

		SetGameState(GameState.LaunchScreen);

		powerupInventory = GameObject.Instantiate(powerupInventoryPrefab);
		powerupInventory.transform.SetParent(gameObject.transform);

		
		powerupInventory.LoadInventory(allPowerupItems, true);

        fenEnergy = SaveGame.GetInt("fenEnergy", 0);
	}

	public void ReloadInventories()
	{
		metaInventory.LoadInventory(allMetaInventoryItemPossibilities, true);
		powerupInventory.LoadInventory(allPowerupItems, true);
	}

    public void SetEnergy(int energy, bool updateThoughtBubble = true, bool saveEnergy = true)
    {

    }

    public int GetEnergy()
    {
        return fenEnergy;
    }

	public void SetGameState(GameState state)
	{
		GameState lastState = mGameState;
		// Re-entering the current state does nothing and raises no event.
		if (state == mGameState)
		{
			return;
		}

		switch (lastState)
		{
		case GameState.Meta:
		case GameState.Playing:
			break;
		
		}

		switch (state)
		{
		case GameState.LaunchScreen:
			if(BoardHandler.Instance())
			{
				BoardHandler.Instance().Cleanup();
			}
			audioManager.Event_EnteredMainMenu();
			break;
		case GameState.Playing:
			break;
		case GameState.GameOver:
			audioManager.Event_GameFinished();
			break;
		case GameState.Meta:
			audioManager.Event_GameFinished();
			break;
		}

		mGameState = state;
        // Listeners run after mGameState is updated and receive both the previous state and the
        // new one.
        OnGameStateChange(lastState, state);

	}

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(mGameState == GameState.Playing ||
				mGameState == GameState.Meta)
			{
				// Pause state is read from the time scale, so anything else that sets it to zero
				// also counts as paused here.
				if(Time.timeScale == 0)
				{
					SetPaused(false);
				}
				else
				{
					SetPaused(true);
				}
			}
		}
		SaveGame.TrySave();

		bool isDebug = Debug.isDebugBuild;

		//if we're in game and it exists
		BoardHandler board = BoardHandler.Instance();
		GamePieceDefinition[] cheats = Instance().mDebugCheatItems;

		for(int i = 0; i < 10; ++i)
		{
			// GetKeyUp with the digit as text, for example "3" for slot 3, fires when that key is
			// released while left Alt is held.
			if (isDebug && 
				   Input.GetKey(KeyCode.LeftAlt) &&
				   Input.GetKeyUp(i.ToString()) &&
				   cheats.Length > i && 
				   cheats[i] != null)
			{
				// Cheat items go to the board's inventory when a board exists and to the meta
				// inventory otherwise, but to the powerup inventory during pregame powerup
				// selection.
				Inventory inv = board != null ? board.inventory : metaInventory;
				if (mGameState == GameState.PregamePowerupSelect)
				{
					inv = powerupInventory;
				}
				inv.SpawnCheatItem(i);
			}
		}

		if (isDebug)
		{
			if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.C))
			{
				Cursor.visible = !Cursor.visible;
			}

			if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.S))
			{
				SaveGame.DebugPrintValues();
			}

			if(Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.A))
			{
				new GameObject("AOLDebugManager").AddComponent<AOLDebugManager>();
			}
			

			for(int i = (int)KeyCode.Alpha1; i <= (int)KeyCode.Alpha9; i++)
			{
				if(Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown((KeyCode)i) && Input.GetKey(KeyCode.LeftAlt))
				{
					// Digit key codes are consecutive, so Alpha3 minus Alpha0 gives 3 and the
					// suffix "_3".
					int inum = i - (int)KeyCode.Alpha0;
					GameLoader.debugLoadSuffix = "_" + inum.ToString();
					GameLoader.DoGameReset(false);
					// Returning skips the rest of this frame's input handling once the reset has
					// started.
					return;
				}
			}

			for(int i = (int)KeyCode.Alpha1; i <= (int)KeyCode.Alpha9; i++)
			{
				int inum = i - (int)KeyCode.Alpha0;
				// Without Alt, the same Shift plus digit saves under the suffix instead of
				// resetting with it.
				if(Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown((KeyCode)i) && !Input.GetKey(KeyCode.LeftAlt))
				{ SaveGame.DebugSave("_" + inum.ToString()); }
			}
		}

		// This toggle is not limited to debug builds.
		if (Input.GetKeyDown(KeyCode.RightShift) && Input.GetKey(KeyCode.LeftShift))
		{
			CinematicCamera.Toggle();


		}


	}

	public void SetPaused(bool paused)
	{

		// Unpausing always restores a scale of 1, not whatever scale was in use before the pause.
		float timescale = paused ? 0.0f : 1.0f;

		Time.timeScale = timescale;

		UIManager.Instance().SetPaused(paused);
	}

	public GameObject GetPatternPreviewPrefab(PieceType pieceType)
	{
		GamePiece prefabToUse = null;
		// Takes the first plant prefab whose type matches, and Monolith always uses the monolith
		// prefab instead. The type must match one of these, or prefabToUse stays null when it is
		// read below.
		for (int i = 0; i < defaultGameDef.mPlantPrefabs.Length; i++)
		{
			if (defaultGameDef.mPlantPrefabs[i].mType == pieceType)
			{
				prefabToUse = defaultGameDef.mPlantPrefabs[i];
				break;
			}
		}

        if (pieceType == PieceType.Monolith)
        {
            prefabToUse = defaultGameDef.mMonolithPrefab;
        }

		// Falls back to the piece prefab itself when its definition has no preview prefab.
		if(prefabToUse.pieceDefinition.patternPreviewPrefab)
		{
			return prefabToUse.pieceDefinition.patternPreviewPrefab;
		}
		else
		{
			return prefabToUse.gameObject;
		}

		
	}


}
