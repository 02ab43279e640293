/*
 * Shows a full-screen label with the given text until Dismiss hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScreen_TextOverlay : MonoBehaviour
{
    public Text label;

    public void EnableWithText(string text)
    {
        label.text = text;
        gameObject.SetActive(true);
    }

    public void Dismiss()
    {
        gameObject.SetActive(false);
    }
}
