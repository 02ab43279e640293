/*
 * Shows the in-round score and the post-game high score panel, and pauses the game when the Cancel
 * action is pressed. While enabled, it listens to MetaWorldCamera so that any camera movement or
 * override hides the high score panel.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class UIScreen_GameplayModes : MonoBehaviour
{
    public Text scoreCounter;
    public Text highScoreText;

    public GameObject highscoreRoot;
    public Text newHighScore;

    public GameObject leaderboardButton;
    public GameObject stopRecordingButton;

    private LocalizationParamsManager localManager;

    void OnEnable()
    {
        highscoreRoot.SetActive(false);

        // Fetched on each enable; UpdateHighScore writes the HIGHSCORE parameter through it.
        localManager = highScoreText.gameObject.GetComponent<LocalizationParamsManager>();

        //Disable the score while in  the overworld
        MetaWorldCamera.Instance().onCameraMoved += onCameraMoved;
        // Each enable adds these handlers and OnDisable removes them, so they stay registered once
        // per enabled period.
        MetaWorldCamera.Instance().OnCameraOverrideStarted += onCameraOverriedStarted;
        leaderboardButton.SetActive(true);
    }

    void OnDisable()
    {
        if (MetaWorldCamera.Instance())
        {
            // Only unsubscribes if a MetaWorldCamera instance is still found.
            MetaWorldCamera.Instance().onCameraMoved -= onCameraMoved;
            MetaWorldCamera.Instance().OnCameraOverrideStarted -= onCameraOverriedStarted;
        }
    }

    private void Update()
    {
        // Reads the Cancel action of the player that ControlMode returns, so it follows that
        // player's bindings rather than a fixed key.
        if (ControlMode.GetPlayer().GetButtonDown("Cancel"))
        {
            OnBTN_Pause();
        }
    }

    public void onCameraMoved()
    {
        highscoreRoot.SetActive(false);
    }

    public void onCameraOverriedStarted(CameraOverrideInstance overrideInstance)
    {
        highscoreRoot.SetActive(false);
    }

    public void OnBTN_Pause()
    {
        GardenGame.Instance().SetPaused(true);
    }

    public void OnBTN_StopRecording ()
    {
    }

    public void ShowPostGame()
    {
        highscoreRoot.SetActive(true);
    }

    public void HidePostGame()
    {
        highscoreRoot.SetActive(false);
    }

    public void UpdateScore(int seeds)
    {
        if (scoreCounter)
            scoreCounter.text = seeds.ToString("n0");
    }

    public void UpdateHighScore(int seeds, bool newhigh)
    {
        if (highScoreText)
        {
            // A new high score shows only the new high score label; otherwise the given score,
            // with thousands separators, goes into the localized text's HIGHSCORE parameter.
            if (newhigh)
            {
                newHighScore.enabled = true;
                highScoreText.enabled = false;
            }
            else
            {
                highScoreText.enabled = true;
                newHighScore.enabled = false;
                localManager.SetParameterValue("HIGHSCORE", seeds.ToString("n0"));
            }
        }
    }
}
