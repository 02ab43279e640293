/*
 * Holds display and audio settings in static fields. LoadOptions reads the current screen mode and
 * resolution, then restores saved volume percentages from SaveGame and pushes them to the
 * GardenGame audio mixer. The volume setters save the percentage and convert it to decibels
 * between -80 and 0 for the mixer parameters "SoundFX" and "Music". GardenGame.Instance() must
 * exist before volumes are set.
 */
using UnityEngine;

public class GameOptions : MonoBehaviour
{
    private static bool m_Fullscreen;
    private static Resolution m_Resolution;
    private static bool initialized = false;

    private static int sfxVolume;
    private static int musicVolume;

    private const float MAX_DB = 0f;
    private const float MIN_DB = -80f;
    private const int DEFAULT_VOLUME_PERCENT = 100;

    public static void LoadOptions()
    {
        m_Fullscreen = Screen.fullScreen;
		m_Resolution = Screen.currentResolution;

        Debug.Log("Resolution at load: " + m_Resolution.ToString());

        sfxVolume = SaveGame.GetInt("SoundFX", DEFAULT_VOLUME_PERCENT);
        SetSFXVolume(sfxVolume);
        musicVolume = SaveGame.GetInt("Music", DEFAULT_VOLUME_PERCENT);
        SetMusicVolume(musicVolume);
		
		initialized = true;
    }

    public static Resolution GetCurrentResolution()
    {
        return m_Resolution;
    }

    public static bool GetFullscreen()
    {
        return m_Fullscreen;
    }

	public static void SetResolution(Resolution res)
	{
        Screen.SetResolution(res.width, res.height, m_Fullscreen);
        m_Resolution = res;
        PlayerPrefs.Save();
	}

	public static void SetFullscreen(bool fullscreen)
	{
        Screen.fullScreen = fullscreen;
		m_Fullscreen = fullscreen;
	}

    public static int GetSFXVolume()
    {
        return sfxVolume;
    }

    public static int GetMusicVolume()
    {
        return musicVolume;
    }

    public static void SetSFXVolume(float percent)
    {
        float vol = 0f;
        // Stored truncated to an integer, while the decibel value uses the unrounded percent.
        sfxVolume = (int)percent;
        SaveGame.SetInt("SoundFX", (int)percent, true);
        
        // Any percent above 100 ends at 0 dB, since both ends of the Lerp are 0.
        if(percent>100f)
        {
            vol = Mathf.Lerp(0f, 0f, (percent-100f) / -99f);
        }
        else
        {
            percent/=100f;
            // Maps the percent along a quarter-circle curve: 0% gives -80 dB, 100% gives 0 dB, and
            // 50% gives sqrt(0.75), about 0.866, so -80 + 0.866*80 is about -10.7 dB.
            vol = Mathf.Lerp( MIN_DB, MAX_DB, Mathf.Sqrt( 1f - (percent-1f)*(percent-1f) ) );
        }

        bool result = GardenGame.Instance().audioMixer.SetFloat("SoundFX", vol);
        if(!result)
        {
            Debug.Log("WHY");
        }
    }

    public static void SetMusicVolume(float percent)
    {
        float vol = 0f;
        musicVolume = (int)percent;
        SaveGame.SetInt("Music", (int)percent, true);
        
        if(percent>100f)
        {
            vol = Mathf.Lerp(0f, 0f, (percent-100f) / -99f);
        }
        else
        {
            percent/=100f;
            // Same decibel curve as SetSFXVolume.
            vol = Mathf.Lerp( MIN_DB, MAX_DB, Mathf.Sqrt( 1f - (percent-1f)*(percent-1f) ) );
        }

        bool result = GardenGame.Instance().audioMixer.SetFloat("Music", vol);
        if(!result)
        {
            Debug.Log("WHY");
        }
    }
}
