/*
 * Shows the pre-game powerup picker. The inventory UI is bound to the game's powerup inventory on
 * first enable, and the dragged-description calls pass straight through to it. DoFadeOut starts
 * the animator's fade and a timer, and Update deactivates the object once m_FadeTime has passed.
 * OnPlay commits the choice only during powerup selection.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using DG.Tweening;
using TMPro;
using Rewired;

public class UIScreen_PowerupInventory : MonoBehaviour
{
    GardenGame game;
    bool inventoryInitialized = false;
    public UI_InventoryDisplay_PowerupSelect inventoryUI;
    public UnityEngine.UI.Button defaultSelection;

    float m_StartFadeTime;
    bool m_fading = false;
    float m_FadeTime = 1f;
    public Animator m_Animator;

    void OnEnable()
    {
        game = GardenGame.Instance(); // init game reference
        if (!inventoryInitialized)
        {
            inventoryUI.Init(game.powerupInventory);
            inventoryInitialized = true;
        }

        // Fetched on every enable, replacing any animator assigned in the inspector.
        m_Animator = gameObject.GetComponent<Animator>();

        if(ControlMode.GetCurrentControllerMode() == ControlMode.InputMode.GAMEPAD && defaultSelection)
        {
            defaultSelection.Select();
        }
    }


	public void EnableDraggedDescription(UI_InventoryItemDisplay item)
	{
		inventoryUI.EnableDraggedDescription(item);
	}

	public void DisableDraggedDescription(UI_InventoryItemDisplay item)
	{
		inventoryUI.DisableDraggedDescription(item);
	}

    public void DoFadeOut()
    {
        m_StartFadeTime = Time.time;
        m_Animator.SetBool("fadeOut", true);
        m_fading = true;        
    }    

    void Update()
    {   
        // With m_FadeTime at 1, a fade started at time 5 deactivates the screen on the first frame
        // after time 6.
        if(m_fading && Time.time - m_StartFadeTime > m_FadeTime)
        {
            m_fading = false;
            gameObject.SetActive(false);
        }
    }

    public void OnPlay()
    {
        if(GardenGame.Instance().mGameState == GameState.PregamePowerupSelect)
        {
            // The board is told first, and then counts are refreshed and purchases committed, in
            // that order.
            BoardHandler.Instance().PowerupsSelected();
			inventoryUI.UpdatePowerupCounts();
			inventoryUI.CommitPowerupPurchases();
        }
    }
}
