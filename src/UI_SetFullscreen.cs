/*
 * Keeps a Toggle in sync with the saved fullscreen option and writes each change back to
 * GameOptions.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UI_SetFullscreen : MonoBehaviour
{
    void OnEnable()
    {
        Toggle toggle = GetComponent<Toggle>();
        if(toggle == null)
        {
            return;
        }

        bool currentValue = GameOptions.GetFullscreen();
        toggle.isOn = currentValue;
        // Removing before adding keeps repeated OnEnable calls from stacking duplicate handlers.
        toggle.onValueChanged.RemoveListener(new UnityAction<bool>(OnValueChanged));
        toggle.onValueChanged.AddListener(new UnityAction<bool>(OnValueChanged));
    }

    void OnValueChanged(bool value)
    {
        GameOptions.SetFullscreen(value);
    }
}
