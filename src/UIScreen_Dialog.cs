/*
 * Shows a message dialog with an optional OK button and runs a stored callback when that button is
 * pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScreen_Dialog : MonoBehaviour 
{
    public Text mMessage;
    public GameObject mRoot;
    public GameObject mButton;

    public delegate void ClickCallback();
    ClickCallback mCallbacks;

    void Start()
    {
    }

    void Update()
    {
    }

    public void ShowDialog(string msg, string button, ClickCallback callback)
    {
        mMessage.text = msg;
        mCallbacks = callback;

        mButton.SetActive(true);

        // Only null hides the button; an empty string still shows it.
        if (button == null)
        {
            mButton.SetActive(false);
        }

        mRoot.SetActive(true);
    }

    public void HideDialog()
    {
        mRoot.SetActive(false);
    }

    public void BTN_OK()
    {
        // The callback runs before the dialog hides, and each ShowDialog replaces the stored
        // callback.
        if (mCallbacks != null)
            mCallbacks();

        HideDialog();
    }
}
