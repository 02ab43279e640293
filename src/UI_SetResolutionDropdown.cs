/*
 * Fills a Dropdown with the screen's supported resolutions, preselects the one matching the
 * current size, and applies the chosen resolution through GameOptions.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UI_SetResolutionDropdown : MonoBehaviour
{
    void OnEnable()
    {
        Debug.Log("Initializing resolution dropdown");

        Dropdown dropdown = GetComponent<Dropdown>();
        if(dropdown == null)
        {
            return;
        }

        Resolution currentResolution = GameOptions.GetCurrentResolution();

        Resolution[] availableResolutions = Screen.resolutions;
        List<string> resolutionStrings = new List<string>(availableResolutions.Length);

        Resolution screenResolution = Screen.currentResolution;
        Debug.Log("Current resolution: " + screenResolution.ToString() + "width: "  + Screen.width + ","  + Screen.height);
        int currentWidth = Screen.width;
        int currentHeight = Screen.height;
        bool isFullScreen = Screen.fullScreen;
        // In fullscreen the display mode's size is compared; in a window the window's own size is
        // used, so a 1280x720 window matches a 1280x720 entry.
        if(isFullScreen)
        {
            currentWidth = screenResolution.width;
            currentHeight = screenResolution.height;
        }

        bool foundCurrentRes = false;
        // With no match, the last entry is selected.
        int selectedIndex = availableResolutions.Length - 1;
        for(int i = 0; i < availableResolutions.Length; i++)
        {
            resolutionStrings.Add(availableResolutions[i].ToString());
            // If several entries share the same width and height, the last one wins.
            if (availableResolutions[i].width == currentWidth && availableResolutions[i].height == currentHeight)
            {
                selectedIndex = i;
                foundCurrentRes = true;
            }
        }

        if (!foundCurrentRes)
        {
            Debug.Log(string.Format("Current resolution ({0}) didn't match available options, defaulting to {1}", 
                                    screenResolution.ToString(), 
                                    availableResolutions[selectedIndex].ToString()));
        }

        // The listener is removed while the options are rebuilt and the value is set, so filling
        // the list doesn't fire a resolution change.
        dropdown.onValueChanged.RemoveListener(new UnityAction<int>(OnValueChanged));
        dropdown.ClearOptions();
        dropdown.AddOptions(resolutionStrings);
        dropdown.value = selectedIndex;

        dropdown.onValueChanged.AddListener(new UnityAction<int>(OnValueChanged));
    }

    void OnValueChanged(int index)
    {
        Dropdown dropdown = GetComponent<Dropdown>();
        if (index < 0)
        {
            index = 0;
            dropdown.value = index;
        }

        // The index is looked up again in Screen.resolutions, which assumes the same order as the
        // list the options were built from.
        Resolution resolution = Screen.resolutions[index];
        GameOptions.SetResolution(resolution);
    }


}
