/*
 * Shows the UI manager's current player message with a fade. Start subscribes to
 * onPlayerMessageChanged, copies the current text and then hides the object until a message
 * arrives. A non-empty message activates the object and fades it in with the manager's color. An
 * empty message fades the object out, or just zeroes the alpha if it is already inactive.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Renders a PlayerMessage from the value in UIManager.
/// </summary>
public class UI_PlayerMessage : MonoBehaviour
{
    public Text myLabel;
    private int lerpColorIndex;
    /// <summary>
    /// The fade is applied through this CanvasGroup's alpha while the label color itself stays
    /// fully opaque.
    /// </summary>
    private CanvasGroup canvasAlphaScalar;

    private void Start()
    {
        if(myLabel == null)
        {
            myLabel = GetComponentInChildren<Text>();
        }
        canvasAlphaScalar = GetComponent<CanvasGroup>();
        // Need to initialize here because this object is probably disabled on boot
        if(UIManager.Instance() == null)
        {
            Debug.LogError("Couldn't register UI_PlayerMessage with UI manager. Player messages won't work!");
            return;
        }
        // The subscription happens in Start, so the object has to be active once for messages to
        // reach it later.
        UIManager.Instance().onPlayerMessageChanged += OnPlayerMessageChanged;
        myLabel.text = UIManager.Instance().CurrentPlayerMessage;
        gameObject.SetActive(false);
    }

    void OnPlayerMessageChanged()
    {
        string newMessage = UIManager.Instance().CurrentPlayerMessage;
        bool clearMessage = String.IsNullOrEmpty(newMessage);
        if (!clearMessage)
        {
            myLabel.text = newMessage;
            Color baseTextColor = UIManager.Instance().CurrentPlayerMessageColor;
            Color startFadeColor = baseTextColor;
            startFadeColor.a = 0f;

            gameObject.SetActive(true);
            StartCoroutine(LerpColor(myLabel, startFadeColor, baseTextColor, .5f, true));
        }
        else
        {
            Color endTextColor = myLabel.color;
            endTextColor.a = 0f;
            if(gameObject.activeInHierarchy)
            {
                StartCoroutine(LerpColor(myLabel, myLabel.color, endTextColor, .5f, false));
            }
            else
            {
                // Coroutines can't start on an inactive object, so the alpha is zeroed directly
                // instead.
                canvasAlphaScalar.alpha = 0f;
            }
        }
    }

    IEnumerator LerpColor(Text label, Color StartColor, Color EndColor, float lerpTime, bool endActiveState)
    {
        float time = 0f;
        // Works as a generation counter: each new fade bumps it, and older fades see the change on
        // their next step and stop, so a fade-out can't override a newer fade-in.
        lerpColorIndex++;
        int startLerpIndex = lerpColorIndex;
        while (time < lerpTime)
        {
            // SmoothStep eases the blend. With lerpTime 0.5 at time 0.25, the input is 0.5 and the
            // blend is halfway between the start and end colors.
            var currentFrameColor = Color.Lerp(StartColor, EndColor, Mathf.SmoothStep(0f, 1f, time / lerpTime));
            float alpha = currentFrameColor.a;
            currentFrameColor.a = 1f;

            label.color = currentFrameColor;
            canvasAlphaScalar.alpha = alpha;

            time = Mathf.Min(lerpTime, time + Time.deltaTime);
            if (lerpColorIndex != startLerpIndex)
            {
                yield break;
            }
            yield return null;
            
        }
        // A fade that ends fully transparent hides the object again.
        if(EndColor.a == 0f)
        {
            gameObject.SetActive(false);
        }
    }
}
