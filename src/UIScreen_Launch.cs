/*
 * Runs the launch menu. On enable it shows debug-only buttons in debug builds, fades the menu
 * music in and gives gamepad users a default selection; on disable the music fades out and stops.
 * Buttons start play, open the leaderboard, quit or apply unlock cheats, and two input sequences
 * also act as cheats. Playing without the tutorial reloads the entry scene and sets a static flag,
 * so the reloaded launch screen starts play on its first Update.
 */
using System;
using UnityEngine;
using Rewired;
using UnityEngine.UI;
using DG.Tweening;

public class UIScreen_Launch : UIScreen_Base
{
    GardenGame game;

    public UI_ListPopulator levelSelectPopulator; 

    public GameObject editorOnlyButtons;
    public GameObject buildOnlyButtons;

    public GameObject slideShowPage;

    public GameObject unlockAllBtn;
    public GameObject unlockAllNodesBtn;
    public GameObject newSkipTutBN;
    public GameObject leaderboardBtn;
    public GameObject exitBtn;

    public AudioSource menuMusicSource;

    /// <summary>
    /// Static so it survives the scene reload started in OnBTN_PlaySkipTutorial; Update clears it
    /// and starts play.
    /// </summary>
    static bool skipToPlaying;

    private Rewired.Player rewiredPlayer;

    // Cheat codes
    KeyCode [] unlockAllCheat = { KeyCode.L, KeyCode.O, KeyCode.V, KeyCode.E };
    /// <summary>
    /// How many keys of unlockAllCheat have been matched in order so far.
    /// </summary>
    int unlockAllCheatProgress = 0;

    /// <summary>
    /// Button indices that must be pressed in this order to grant gems.
    /// </summary>
    int[] gemsCheat = { 0, 1, 2, 3 };
    int gemsCheatProgress = 0;

    public Text versionLabel;

    void OnEnable()
    {
        game = GardenGame.Instance();

        bool debugButtonTest = Debug.isDebugBuild;

        if (unlockAllBtn)
        {
            unlockAllBtn.SetActive(debugButtonTest);
        }

        if (unlockAllNodesBtn)
        {
            unlockAllNodesBtn.SetActive(debugButtonTest);
        }

        if (newSkipTutBN)
        {
            newSkipTutBN.SetActive(debugButtonTest);
        }
        versionLabel.text = "Version: " + GameVersion.GetVersionString();

        leaderboardBtn.SetActive(true);
        SelectDefaultButton();

        menuMusicSource.enabled = true;
        menuMusicSource.volume = 0;
        // DOKill stops a fade-out still running from OnDisable without firing its OnComplete, so
        // MusicFadedOut cannot stop the music that is starting again.
        menuMusicSource.DOKill();
        menuMusicSource.DOFade(1,2.0f);
        menuMusicSource.Play();
    }

    void OnDisable()
    {
        menuMusicSource.DOKill();
        // The source is stopped and disabled only after the two-second fade ends.
        menuMusicSource.DOFade(0, 2.0f).OnComplete(MusicFadedOut);
    }

    void MusicFadedOut()
    {
        menuMusicSource.Stop();
        menuMusicSource.enabled = false;
    }

    public void OnBTN_Play()
    {
        GameLoader.Instance().LoadPrimaryScene(GameLoader.MAIN_SCENE_NAME, GameState.Meta, 0.5f, 0.5f);

        CylelinAnalytics.StartPlaying();
    }

    public void OnBTN_Leaderboard()
    {
        UIManager.Instance().screen_Leaderboard.gameObject.SetActive(true);
    }

    public void OnBTN_PlaySkipTutorial()
    {
        // Deferred to the end of the frame: the game is reset, the tutorial keys are saved, and
        // "Entry" is reloaded with the flag set for the next launch screen.
        UIManager.CallFunctionAtEndOfFrame(() =>
        {
            GameLoader.DoGameReset(true, false);

            SaveGame.SetTutorialSaveKeys();
            SaveGame.TrySave(true);

            skipToPlaying = true;
            UnityEngine.SceneManagement.SceneManager.LoadScene("Entry");

        });
    }

    public void OnBTN_Meta()
    {
        game.SetGameState(GameState.Meta);

        // The state change also hides this screen through UIManager when the old state was the
        // launch screen.
        gameObject.SetActive(false);
    }

    public void OnBTN_Exit()
    {
        CylelinAnalytics.SavePlaytime();

        Debug.Log("Quitting..");
        // Application.Quit has no effect in the editor.
        Application.Quit();
    }

    public void OnBTN_UnlockAll()
    {
        UIManager.CallFunctionAtEndOfFrame(() =>
        {
            UnlockAllCheat(false);
            unlockAllBtn.SetActive(false);
        });
    }

    public void OnBTN_UnlockAllNodes()
    {
        UIManager.CallFunctionAtEndOfFrame(() =>
        {
            UnlockAllCheat(true);
            unlockAllNodesBtn.SetActive(false);
        });
    }

    public void Update()
    {
        CheckCheatCodeInput();

        if(skipToPlaying)
        {
            skipToPlaying = false;
            OnBTN_Play();
        }
    }

    void CheckCheatCodeInput()
    {
        if (Input.anyKeyDown)
        {
            // Any key press that is not the next expected key sets progress back to zero.
            if (Input.GetKeyDown(unlockAllCheat[unlockAllCheatProgress]))
            {
                unlockAllCheatProgress++;
            }
            else
            {
                unlockAllCheatProgress = 0;
            }

            if (unlockAllCheatProgress == unlockAllCheat.Length)
            {
                // The full key sequence unlocks nodes only, the same as the unlock-all-nodes
                // button.
                UnlockAllCheat(true);
                unlockAllCheatProgress = 0;
            }
        }
    }

    public void OnDoGemsCheatButton(int buttonIndex)
    {
        // Same scheme with button indices: pressing 0, 1, 2, 3 in order runs GemsCheat, and any
        // other index resets progress.
        if (buttonIndex == gemsCheat[gemsCheatProgress])
        {
            gemsCheatProgress++;
        }
        else
        {
            gemsCheatProgress = 0;
        }

        if (gemsCheatProgress == gemsCheat.Length)
        {
            GemsCheat();
            gemsCheatProgress = 0;
        }
    }

    void GemsCheat()
    {
        // Adds 20 to the saved gem count, then reloads inventories so the new count is read from
        // the save.
        int gemCount = SaveGame.GetInt("inv_RedTriGem1", 0);

        SaveGame.SetInt("inv_RedTriGem1", gemCount + 20);

        AudioManager.Instance().Event_MeterCountUp();

        GardenGame.Instance().ReloadInventories();
    }

    void UnlockAllCheat(bool nodesOnly)
    {
        SaveGame.UnlockAll(nodesOnly);
        AudioManager.Instance().Event_PlantWatered(Vector3.zero);
    }
}
