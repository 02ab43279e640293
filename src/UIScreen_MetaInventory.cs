/*
 * Controls the meta inventory overlay's visibility and fade-out. Each frame Update keeps it
 * visible while the camera's active trigger shows the inventory, or while items are still
 * animating plus a short buffer. When neither holds, it starts DoFadeOut, which drops dragged
 * items, plays the fadeOut animation and deactivates the object half a second later. The inventory
 * UI is bound to the game's meta inventory once, on first enable.
 */
using System.Collections;
using UnityEngine;

public class UIScreen_MetaInventory : MonoBehaviour
{
    GardenGame game;
    bool inventoryInitialized = false;
    public UI_InventoryDisplay inventoryUI;
    public UnityEngine.UI.Button defaultSelection;
    public Transform inputBlocker;

    private float activateTime;
    private float animatingItemsEndTime;
    public bool fadingOut = false;
    public bool shouldBeVisible = false;
    public bool shouldBeInteractive = false;

    private Coroutine fadeOutCoroutine;

    void OnEnable ()
    {
        game = GardenGame.Instance();
        if (!inventoryInitialized)
        {
            inventoryUI.Init(game.metaInventory);
            inventoryInitialized = true;
        }

        // With a gamepad, a default button gets focus so there is something to navigate from.
        if(ControlMode.GetCurrentControllerMode() == ControlMode.InputMode.GAMEPAD && defaultSelection)
        {
            defaultSelection.Select();
        }
    }

    void OnDisable()
    {
        // Coroutines stop when the object is disabled, so the flag is cleared here or a later
        // fade-out could never start.
        fadingOut = false;
    }

    void NotifyActivated()
    {
        fadingOut = false;
        activateTime = Time.time;
        // Keeps the screen counted as visible for half a second, so Update won't fade it straight
        // back out.
        animatingItemsEndTime = Time.time + 0.5f;
        if (fadeOutCoroutine != null) StopCoroutine(fadeOutCoroutine);

        var animator = GetComponent<Animator>();
        animator.SetTrigger("fadeIn");
    }

    void Update()
    {
        var camera = MetaWorldCamera.Instance();
        var activeTrigger = camera.ActiveCameraTrigger;

        bool triggerShowsInventory = activeTrigger != null && activeTrigger.showInventoryScreen;
        bool triggerHasAnimatableItems = inventoryUI.HasAnimatingItems();

        if (triggerHasAnimatableItems)
        {
            // always give a small buffer. this just ensures that animations have /something/ to run on
            if (CinematicMode.IsActive) animatingItemsEndTime = Time.time + 0.1f;
            else animatingItemsEndTime = Time.time + 1f;
        }

        bool needsAnimatorTime = Time.time < animatingItemsEndTime;

        shouldBeVisible = (triggerShowsInventory || needsAnimatorTime);

        if (!fadingOut)
        {
            if (!shouldBeVisible)
            {
                // fadingOut is checked here and in DoFadeOut, so only one fade coroutine runs at a
                // time.
                DoFadeOut();
            }
        }

        // interactivity exactly matches the trigger's "show inventory" (but not if currently disabled)
        shouldBeInteractive = triggerShowsInventory && !CinematicMode.IsActive;

        // update UI interactivity status
        inputBlocker.gameObject.SetActive (!triggerShowsInventory);
    }

    public void DoFadeOut()
    {
        if (!fadingOut)
        {
            // Dragged items are dropped before fading, so none are left held by a screen that is
            // about to deactivate.
            inventoryUI.ForceDropDraggedItems();
            fadingOut = true;
            fadeOutCoroutine = StartCoroutine(DoFadeOut_Internal());
        }
    }

    IEnumerator DoFadeOut_Internal()
    {
        GetComponent<Animator>().SetTrigger("fadeOut");
        yield return new WaitForSeconds(0.5f);
        gameObject.SetActive(false);
        fadeOutCoroutine = null;
        fadingOut = false;
    }
}
