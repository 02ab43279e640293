/*
 * Lists every language known to the localization system in a Dropdown, selects the current one,
 * and switches the current language when the user picks another.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using I2.Loc;

public class UI_SetLanguage : MonoBehaviour
{
    private List<string> languages;

    void OnEnable()
    {
        Dropdown dropdown = GetComponent<Dropdown>();
        if (dropdown == null)
        {
            return;
        }

        string currentLanguage = LocalizationManager.CurrentLanguage;
        // The language sources are loaded first if none are present, so the list is not empty on
        // first use.
        if (LocalizationManager.Sources.Count == 0)
        {
            LocalizationManager.UpdateSources();
        }
        languages = LocalizationManager.GetAllLanguages(true);
        string currentValue = LocalizationManager.CurrentLanguage;
        int index = 0;
        // If the current language isn't found, index stays 0 and the first language is selected.
        for (int i = 0; i < languages.Count; i++)
        {
            if (languages[i] == currentValue)
            {
                index = i;
            }
        }

        dropdown.value = index;
        dropdown.onValueChanged.RemoveListener(new UnityAction<int>(OnValueChanged));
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

        // The dropdown index is used directly on the languages list built in OnEnable, so both
        // must follow the same order.
        LocalizationManager.CurrentLanguage = languages[index];

    }
}
