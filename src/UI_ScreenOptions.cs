/*
 * Options screen that shows the sound sliders, a two-step reset button and a debug-only button
 * that opens the persistent data folder. OnEnable reloads the volume values from GameOptions and
 * re-arms the reset, and the slider callbacks write changes straight back.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using I2.Loc;

public class UI_ScreenOptions : UIScreen_Base
{
    public GameObject[] standaloneOptions;
    public Text resetLabel;
    public GameObject openLogDirBtn;

    public AudioMixer audioMixer;

    public Slider sfxVol;
    public Slider MusicVol;

    const float MAX_DB = 10f;
    const float MIN_DB = -80f;

    const int DEFAULT_VOLUME_PERCENT = 100;

    ///////////////////Local strings cached:////////////////////////

    LocalizedString resetString = "ResetGame";
    LocalizedString resetConfirm = "ResetConfirm";

    /// <summary>
    /// 0 means the label shows the reset text; 1 means the next press performs the reset.
    /// </summary>
    int resetProgress = 0;

    public void Awake()
    {
        bool hasSave = true;

        openLogDirBtn.SetActive(hasSave && Debug.isDebugBuild);

        for (int i = 0; i < standaloneOptions.Length; i++)
        {
            standaloneOptions[i].SetActive(hasSave);
        }

    }

    void OnEnable()
    {
        // Reopening the screen cancels a half-done reset, so a confirmation is always required
        // again.
        resetProgress = 0;

        //Update with newest reset
        resetLabel.text = resetString;

        //Show current values from GameOptions
        sfxVol.value = GameOptions.GetSFXVolume();
        MusicVol.value = GameOptions.GetMusicVolume();

        SelectDefaultButton();
    }    

    public void onFXVol(float percent)
    {
        GameOptions.SetSFXVolume(percent);
    }

    public void onMusicVol(float percent)
    {
        GameOptions.SetMusicVolume(percent);
    }

    public void OnBTN_Reset()
    {
        // The first press swaps the label to the confirmation text; only a second press starts the
        // reset and re-arms the counter.
        switch (resetProgress)
        {
            case 0:

                //Transition text to "are you sure?"
                resetProgress = 1;


                resetLabel.text = resetConfirm;
                break;

            case 1:
                //Reset progress and invoke reset
                resetProgress = 0;
                StartCoroutine(DelayReset());

                break;
        }
    }

    IEnumerator DelayReset()
    {
        // The reset runs after the current frame finishes rendering, not inside the button
        // callback.
        yield return new WaitForEndOfFrame();
        GameLoader.DoGameReset(true, true);
    }

    public void OnBTN_OpenLogDir()
    {
        string path = Application.persistentDataPath;
        OpenInFileBrowser.Open(path);
    }
}
