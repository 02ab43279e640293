// The engine's part of the start: builds, in code, the scenes and assets that the game loads by name,
// in their plainest working form (the project's own components with the field values its code reads; no art).
using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    public static partial class Content
    {
        // Each part of the game adds what its jobs need to the scenes, in its own Content.*.cs.
        static partial void MenuScene_Meta(UIManager manager, GameObject ui);
        static partial void MenuScene_Board(UIManager manager, GameObject ui);
        static partial void MenuScene_Garden(UIManager manager, GameObject ui);
        static partial void MenuScene_Actions(UIManager manager, GameObject ui);
        static partial void MenuScene_BugReport(UIManager manager, GameObject ui);
        static partial void MenuScene_Menus(UIManager manager, GameObject ui);
        static partial void MenuScene_Debug(UIManager manager, GameObject ui);
        static partial void World1_Meta();
        static partial void World1_Board();
        static partial void World1_Garden();
        static partial void World1_Actions();
        static partial void World1_Debug();

        public static void Register()
        {
            EngineLoop.RegisterScene("Entry", BuildEntry);
            EngineLoop.RegisterScene("MenuScene", BuildMenuScene);
            EngineLoop.RegisterScene("World1", BuildWorld1);
            EngineLoop.RegisterResource("Prefabs/GameState", BuildGameState);
            EngineLoop.RegisterResource("Prefabs/LoadingTransitionCamera", BuildLoadingTransitionCamera);
            EngineLoop.RegisterResource("Prefabs/IconRenderRig", BuildIconRenderRig);
            EngineLoop.RegisterResource("DebugGUISkin", () => ScriptableObject.CreateInstance<GUISkin>());
            EngineLoop.RegisterResource("I2Languages", BuildLanguageSource);
        }

        static GameObject Child(string name, GameObject parent)
        {
            GameObject go = new GameObject(name);
            if (parent)
            {
                go.transform.SetParent(parent.transform, false);
            }
            return go;
        }

        static GameObject Inactive(string name, GameObject parent)
        {
            GameObject go = Child(name, parent);
            go.SetActive(false);
            return go;
        }

        static T Screen<T>(string name, GameObject parent) where T : Component
        {
            return Inactive(name, parent).AddComponent<T>();
        }

        static Text Label(string name, GameObject parent)
        {
            return Child(name, parent).AddComponent<Text>();
        }

        static GameObject Btn(string name, GameObject parent, UnityAction onClick)
        {
            GameObject go = Child(name, parent);
            Button button = go.AddComponent<Button>();
            if (onClick != null)
            {
                button.onClick.AddListener(onClick);
            }
            return go;
        }

        static AudioClip Clip(string name)
        {
            return AudioClip.Create(name, 44100, 1, 44100, false);
        }

        static void BuildEntry()
        {
            new GameObject("GameLoader").AddComponent<GameLoader>();
            GameObject camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
        }

        static Object BuildGameState()
        {
            GameObject go = new GameObject("GameState");
            go.SetActive(false);
            GardenGame game = go.AddComponent<GardenGame>();
            go.AddComponent<Inventory>().persistInventory = true;

            GameObject audio = new GameObject("AudioManager");
            AudioManager audioManager = audio.AddComponent<AudioManager>();
            audioManager.oneShotSourcePrefab = new GameObject("OneShotSource").AddComponent<AudioSource>();
            audioManager.snd_MusicTracks = new AudioClip[] { Clip("Music0"), Clip("Music1"), Clip("Music2") };
            game.audioManagerPrefab = audioManager;

            GameObject powerups = new GameObject("PowerupInventory");
            game.powerupInventoryPrefab = powerups.AddComponent<Inventory>();
            game.powerupInventoryPrefab.persistInventory = true;
            game.powerupInventoryPrefab.inventorySaveID = "pinv_";

            game.allPowerupItems = new GamePieceDefinition[0];
            GameState_Board(game);
            GameState_Garden(game);
            game.audioMixer = new AudioMixer();
            game.defaultMixerGroup = new AudioMixerGroup { audioMixer = game.audioMixer };
            game.sfxMixerGroup = new AudioMixerGroup { audioMixer = game.audioMixer };
            game.musicMixerGroup = new AudioMixerGroup { audioMixer = game.audioMixer };
            go.SetActive(true);
            return go;
        }

        static Object BuildLoadingTransitionCamera()
        {
            GameObject go = new GameObject("LoadingTransitionCamera");
            go.AddComponent<Camera>();
            ScreenFadeManager fade = go.AddComponent<ScreenFadeManager>();
            fade.colorOverlay = go.AddComponent<ColorOverlay>();
            return go;
        }

        static Object BuildIconRenderRig()
        {
            GameObject go = new GameObject("IconRenderRig");
            GameObject cam = Child("IconCamera", go);
            GamePieceIconManager icons = cam.AddComponent<GamePieceIconManager>();
            icons.renderCamera = cam.AddComponent<Camera>();
            icons.renderCamera.targetTexture = new RenderTexture(128, 128, 24);
            return go;
        }

        static void BuildMenuScene()
        {
            GameObject ui = new GameObject("UI");
            ui.SetActive(false);
            UIManager manager = ui.AddComponent<UIManager>();
            manager.tempObjectParent = Child("Temp", ui).transform;
            Child("EventSystem", ui).AddComponent<EventSystem>();
            GameObject uiCamera = Child("UICamera", ui);
            manager.UICamera = uiCamera.AddComponent<Camera>();
            uiCamera.AddComponent<AudioListener>();

            UIScreen_Launch launch = Screen<UIScreen_Launch>("LaunchScreen", ui);
            GameObject lg = launch.gameObject;
            launch.versionLabel = Label("Version", lg);
            launch.menuMusicSource = lg.AddComponent<AudioSource>();
            Btn("BTN_Play", lg, launch.OnBTN_Play);
            launch.leaderboardBtn = Btn("BTN_Leaderboard", lg, launch.OnBTN_Leaderboard);
            launch.exitBtn = Btn("BTN_Exit", lg, launch.OnBTN_Exit);
            launch.unlockAllBtn = Btn("BTN_UnlockAll", lg, launch.OnBTN_UnlockAll);
            launch.unlockAllNodesBtn = Btn("BTN_UnlockAllNodes", lg, launch.OnBTN_UnlockAllNodes);
            launch.newSkipTutBN = Btn("BTN_SkipTutorial", lg, launch.OnBTN_PlaySkipTutorial);

            manager.screen_playing = Screen<UIScreen_Playing>("PlayingScreen", ui);
            manager.screen_GameOver = Screen<UIScreen_GameOver>("GameOverScreen", ui);
            manager.screen_meta = Screen<UIScreen_Meta>("MetaScreen", ui);
            manager.screen_metaInventory = Screen<UIScreen_MetaInventory>("MetaInventoryScreen", ui);
            manager.screen_TextOverlay = Screen<UIScreen_TextOverlay>("TextOverlayScreen", ui);
            manager.screen_UnlockOverlay = Screen<UIScreen_UnlockOverlay>("UnlockOverlayScreen", ui);
            manager.screen_Powerups = Screen<UIScreen_PowerupInventory>("PowerupScreen", ui);
            manager.screen_BugReport = Screen<UIScreen_BugReport>("BugReportScreen", ui);
            manager.screen_Paused = Screen<UIScreen_Pause>("PauseScreen", ui);
            manager.screen_Dialog = Screen<UIScreen_Dialog>("DialogScreen", ui);
            manager.screen_Leaderboard = Screen<UIScreen_Leaderboard>("LeaderboardScreen", ui);
            manager.screen_Options = Screen<UI_ScreenOptions>("OptionsScreen", ui);
            manager.screen_gamePlayModes = Screen<UIScreen_GameplayModes>("GameplayModesScreen", ui);
            manager.screen_launch = launch;
            MenuScene_Meta(manager, ui);
            MenuScene_Board(manager, ui);
            MenuScene_Garden(manager, ui);
            MenuScene_Actions(manager, ui);
            MenuScene_BugReport(manager, ui);
            MenuScene_Menus(manager, ui);
            MenuScene_Debug(manager, ui);
            ui.SetActive(true);
        }

        static void BuildWorld1()
        {
            GameObject camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            World1_Meta();
            World1_Board();
            World1_Garden();
            World1_Actions();
            World1_Debug();
        }
    }
}
