/*
 * Slides black letterbox bars in and out. Each frame works out whether they should show: in
 * non-interactive mode by default, never on the launch, powerup-select or wrap-up states or while
 * the meta inventory screen is open, and while playing only when cinematic mode has the HUD
 * hidden. The bars are shown and hidden by scaling them vertically, and showingLetterboxes makes
 * each change start only one tween pair.
 */
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIScreen_Letterboxes : MonoBehaviour
{
    public RectTransform letterboxTop;
    public RectTransform letterboxBottom;

    private bool showingLetterboxes = false;

    void Start ()
    {
        // Bars start collapsed to zero height so the first show can grow them from nothing.
        letterboxTop.transform.localScale = new Vector3(1f, 0f, 1f);
        letterboxBottom.transform.localScale = new Vector3(1f, 0f, 1f);
    }

    private void LetterboxEnableFinish()
    {
    }

    private void LetterboxDisableFinish()
    {
        letterboxTop.gameObject.SetActive(false);
        letterboxBottom.gameObject.SetActive(false);
    }

    void Update()
    {
        bool nonInteractive = WorldInteraction.IsNonInteractiveMode;
        GameState gameState = GardenGame.Instance().mGameState;

        bool shouldShowLetterboxes = nonInteractive;

        if(gameState == GameState.LaunchScreen || gameState == GameState.PregamePowerupSelect || gameState == GameState.GameOver_WrapUp)
        {
            shouldShowLetterboxes = false;
        }
        else if(gameState == GameState.Playing)
        {
            // While playing, this replaces the non-interactive result.
            shouldShowLetterboxes = CinematicMode.IsActiveHUDHidden;
        }
        
        // is shop is opening these letterboxes into widescreen are killing the blur. no bueno. 
        if(UIManager.Instance().screen_metaInventory.gameObject.activeSelf)
        {
            // do nothing, this isn't THAT useful in the shop anyways
            shouldShowLetterboxes = false;
        }

        if (!showingLetterboxes)
        {
            if (shouldShowLetterboxes)
            {
                showingLetterboxes = true;
                letterboxTop.gameObject.SetActive(true);
                letterboxBottom.gameObject.SetActive(true);

				// Kills any tween still running the other way, so a quick show after a hide
				// doesn't fight a half-finished collapse.
				letterboxTop.DOKill ();
				letterboxBottom.DOKill ();
				// Only the top tween carries a callback. The bottom tween runs the same one-second
				// ease in parallel.
				letterboxTop.DOScale(new Vector3(1f, 1f, 1f), 1f).SetEase(Ease.InOutQuad).OnComplete(LetterboxEnableFinish);
                letterboxBottom.DOScale(new Vector3(1f, 1f, 1f), 1f).SetEase(Ease.InOutQuad);
            }
        }
        else
        {
            if (!shouldShowLetterboxes)
            {
                showingLetterboxes = false;

				letterboxTop.DOKill ();
				letterboxBottom.DOKill ();
				// Bars are deactivated only once the collapse finishes, so they stay visible while
				// they shrink.
				letterboxTop.DOScale(new Vector3(1f, 0f, 1f), 1f).SetEase(Ease.InOutQuad).OnComplete(LetterboxDisableFinish);
                letterboxBottom.DOScale(new Vector3(1f, 0f, 1f), 1f).SetEase(Ease.InOutQuad);
            }
        }
    }
}
