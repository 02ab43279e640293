/*
 * An on-screen IMGUI debug panel. Start collects the main camera's image effects and looks up
 * scene objects by name into static fields, searching only for those not already cached. OnGUI
 * draws a scaled scroll list of buttons each frame. They toggle camera depth, effects, the
 * post-process layer, quality level, an FPS counter, scene groups and the UI, and call board and
 * inventory cheats. Hiding a group finds and caches the active objects, and showing re-enables
 * exactly that cached set, because FindObjectsOfType skips inactive objects. The static show flags
 * outlive the component, so reopening the panel shows the current state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityStandardAssets.ImageEffects;

public class DebugScreen : MonoBehaviour
{
    public static bool showParticles = true;
    public static bool showGamePieces = true;
    public static bool showWater = true;
    public static bool showPost = true;
    public static bool showUI = true;
    public static bool showProjectors = true;
    public static bool showBounceLight = true;
    public static bool showSunlight = true;
    public static bool showFPS = false;

    /// <summary>
    /// Overwritten in Start from the camera's actual mode.
    /// </summary>
    static bool cameraDepth = true;

    static GameObject mUIRoot;
    static ParticleSystem[] mParticles;
    static GamePiece_Plant[] mGamePieces;
    static GameObject[] mWaterPieces;
    static GameObject sunLight;
    string[] qualityNames;
    static GUISkin guiSkin;
    static GameObject waterPlane;
    static GameObject ambientParticles;
    static GameObject bounceLight;
    static GameObject projectorRoot;

    List<MonoBehaviour> imageEffects = new List<MonoBehaviour>();
    Camera mainCamera;
    Vector2 scrollPosition;
    /// <summary>
    /// The layout is designed for a 720-pixel-high screen and scaled from there.
    /// </summary>
    float native_height = 720f;

    void Start()
    {
        List<PostEffectsBase> comps = new List<PostEffectsBase>();
        mainCamera = Camera.main;
        // True only when the mode is exactly Depth; any other mode reads as false.
        cameraDepth = (mainCamera.depthTextureMode == DepthTextureMode.Depth);

        Camera.main.GetComponents<PostEffectsBase>(comps);
        foreach (PostEffectsBase effect in comps)
        {
            imageEffects.Add(effect);
        }

        // The screen-space ambient occlusion component is looked up separately and added when
        // present.
        ScreenSpaceAmbientOcclusion pass = Camera.main.GetComponent<ScreenSpaceAmbientOcclusion>();
        if (pass)
        {
            imageEffects.Add(pass);
        }

        qualityNames = QualitySettings.names;
        guiSkin = Resources.Load<GUISkin>("DebugGUISkin");

        // A destroyed cached object compares equal to null in Unity, so after a scene change these
        // are searched for again. GameObject.Find returns only active objects.
        if (waterPlane == null)
        {
            waterPlane = GameObject.Find("WaterPlane");
        }

        if (ambientParticles == null)
        {
            ambientParticles = GameObject.Find("PollenParticles");
        }

        if (bounceLight == null)
        {
            bounceLight = GameObject.Find("BounceLight (1)");
        }

        if (projectorRoot == null)
        {
            projectorRoot = GameObject.Find("LeafShadowProjectors");
        }

        if (sunLight == null)
        {
            sunLight = GameObject.Find("SunLight (1)");
        }
    }
    void OnGUI()
    {
        // At 1080 pixels high the ratio is 1.5, so the 600 by 650 scroll view is drawn at 900 by
        // 975 pixels.
        float ratio = Screen.height / native_height;
        GUI.matrix = Matrix4x4.TRS(new Vector3(0,0,0), Quaternion.identity, new Vector3(ratio, ratio, 1));
        GUI.skin = guiSkin;

        scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.Width(600), GUILayout.Height(650));
        GUILayout.BeginVertical();
        if (GUILayout.Button("Exit"))
        {
            // Only this component is destroyed; the rest of this frame's GUI still draws.
            Destroy(this);
        }

        if(GUILayout.Button("toggle Camera Depth Drawing: " + cameraDepth))
        {
            cameraDepth = !cameraDepth;
            if (cameraDepth)
            {
                mainCamera.depthTextureMode = DepthTextureMode.Depth;
            }
            else
            {
                mainCamera.depthTextureMode = DepthTextureMode.None;
            }
        }

        GUILayout.Label("Image Effects: ");
        for (int i = 0; i < imageEffects.Count; i++)
        {
            bool state = imageEffects[i].enabled;
            string type = imageEffects[i].GetType().ToString();
            if (GUILayout.Button(type + " enabled: " + state))
            {
                imageEffects[i].enabled = !(state);
            }
        }

        if (GUILayout.Button("toggle Post Process Layer: " + showPost))
        {
            // The layer is set to the opposite of the old flag, so this assumes the flag matched
            // the layer's state.
            Camera.main.GetComponent<PostProcessLayer>().enabled = !showPost;
            showPost = !showPost;
        }         

        GUILayout.Label(" Quality: ");
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("Down"))
        {
            QualitySettings.DecreaseLevel();
        }
        // QualitySettings.names is indexed by quality level.
        string qualityMode = qualityNames[QualitySettings.GetQualityLevel()];
        GUILayout.Label(qualityMode);
        if (GUILayout.Button("Up"))
        {
            QualitySettings.IncreaseLevel();
        }
        GUILayout.EndHorizontal();

        if (GUILayout.Button("Show FPS: " + showFPS))
        {
            ToggleFPS();
        }

        if ((GUILayout.Button("Toggle Particles: " + showParticles)))
        {
            ToggleParticles();
        }

        if (GUILayout.Button("Toggle Game Pieces: " + showGamePieces))
        {
            ToggleGamePieces();
        }

        if (GUILayout.Button("Toggle Water: " + showWater))
        {
            ToggleWater();
        }

        if (GUILayout.Button("Toggle Projectors: " + showProjectors))
        {
            // The object follows its own activeSelf, while the flag is flipped separately and only
            // feeds the label.
            projectorRoot.SetActive(!projectorRoot.activeSelf);
            
            showProjectors = !showProjectors;
        }

        if (GUILayout.Button("Toggle Sun Light: " + showSunlight))
        {
            sunLight.SetActive(!sunLight.activeSelf);
            showSunlight = !showSunlight;
        }

        if (GUILayout.Button("Toggle Bounce Light: " + showBounceLight))
        {
            bounceLight.SetActive(!bounceLight.activeSelf);
            showBounceLight= !showBounceLight;
        }

        if (GUILayout.Button("Toggle UI: " + showUI))
        {
            ToggleUI();
        }

        if(GUILayout.Button("print stats to debug log"))
        {
            EvergardenStats.CheckStats();
        }

        if (GUILayout.Button("Reset Daily Challenge"))
        {
            PCTriGridUnlock pc = FindObjectOfType<PCTriGridUnlock>();
            pc.Reset();
        }

        BoardHandler board = BoardHandler.Instance();

        if (board)
        {
            if (GUILayout.Button("Spawn a rabbit"))
            {
                board.SpawnARabbitHole();
            }

            if (GUILayout.Button("Spawn a Armadillo"))
            {
                board.TrySpawnArmadillo();
            }

            if(GUILayout.Button("Spawn a monolith"))
			{
				// The monolith goes on the first empty piece, and nothing spawns when there is
				// none.
				List<GamePiece> goodTargets = BoardHandler.Instance().GetAllEmptyPieces();
				if (goodTargets.Count > 0)
				{
					GameDefinition gameDef = board.gameDef;
					board.grid.SpawnGamePiece(goodTargets[0].gridLocation, gameDef.mMonolithPrefab, true, PieceState.INACTIVE);
				}
			}

			if(GUILayout.Button("Random Reward"))
			{
				BoardHandler.Instance().SpawnRandomReward(board.GetCenterLocation(), board.gameDef);
			}
        }

        // Cheat items 0 to 4 go to the board's inventory when a board exists, otherwise to the
        // meta inventory.
        for (int i = 0; i < 5; i++)
        {
            if (GUILayout.Button("Debug Item " + i))
            {
                if (board)
                {
                    board.inventory.SpawnCheatItem(i);
                }
                else
                {
                    GardenGame.Instance().metaInventory.SpawnCheatItem(i);
                }
            }
        }
        
        
        

        GUILayout.EndVertical();
        GUI.skin = null;

        GUILayout.EndScrollView();

    }

    void ToggleFPS()
    {
        showFPS = !showFPS;
        FPSCounter fps = Camera.main.GetComponent<FPSCounter>();
        // The counter is added only when missing and destroyed only when present, so repeated
        // toggles never stack components.
        if (showFPS && !fps)
        {
            Camera.main.gameObject.AddComponent<FPSCounter>();
        }

        if (!showFPS && fps)
        {
            Destroy(fps);
        }
    }

    void ToggleParticles()
    {
        if (showParticles)
        {
            // Only active particle systems are found. The cached array is the only way to
            // reactivate them, since hidden ones can no longer be found.
            mParticles = FindObjectsOfType<ParticleSystem>();
            foreach (ParticleSystem ps in mParticles)
            {
                ps.gameObject.SetActive(false);
            }
            showParticles = false;
        }
        else
        {
            // With no cached set there is nothing to restore, and the flag stays false.
            if (mParticles == null)
            {
                return;
            }
            foreach (ParticleSystem ps in mParticles)
            {
                ps.gameObject.SetActive(true);
            }
            showParticles = true;
        }
    }

    void ToggleGamePieces()
    {
        if (showGamePieces)
        {
            // Same hide-and-cache pattern as particles, applied to plant pieces.
            mGamePieces = FindObjectsOfType<GamePiece_Plant>();
            foreach (GamePiece_Plant plant in mGamePieces)
            {
                plant.gameObject.SetActive(false);
            }
            showGamePieces = false;
        }
        else
        {
            if (mGamePieces == null)
            {
                return;
            }
            foreach (GamePiece_Plant plant in mGamePieces)
            {
                plant.gameObject.SetActive(true);
            }
            showGamePieces = true;
        }
    }

    void ToggleWater()
    {
        if (showWater)
        {
            
            // Collects every active GameObject whose name matches exactly, across the whole scene.
            mWaterPieces = FindObjectsOfType(typeof(GameObject)).Select(g => g as GameObject).Where(g => g.name == "Meta1_WaterPiece1").ToArray();
            foreach (GameObject waterPiece in mWaterPieces)
            {
                waterPiece.SetActive(false);
            }
            showWater = false;
        }
        else
        {
            if (mWaterPieces == null)
            {
                return;
            }
            foreach (GameObject waterPiece in mWaterPieces)
            {
                waterPiece.SetActive(true);
            }
            showWater = true;
        }
    }

    void ToggleUI()
    {
        if (showUI)
        {
            // The UI root is looked up only when hiding; showing reuses the cached reference,
            // since an inactive root cannot be found by name.
            mUIRoot = GameObject.Find("UI");
            mUIRoot.SetActive(false);
            showUI = false;
        }
        else
        {
            if (mUIRoot == null)
            {
                return;
            }
            mUIRoot.SetActive(true);
            showUI = true;
        }
    }
}
