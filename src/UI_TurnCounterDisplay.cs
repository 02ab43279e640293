/*
 * Shows the board's remaining turns. Update polls every frame and redraws when the count changes,
 * flashing if the count went up.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_TurnCounterDisplay : MonoBehaviour
{
    Text label;
    BoardHandler board;
    int  lastTurnCount;
    Animator animator;

    void OnEnable()
    {
        label = GetComponent<Text>();
        board = BoardHandler.Instance();
        animator = GetComponent<Animator>();
        if (board && label)
            UpdateDisplay();
    }

    void Update()
    {
        if (!board) return;
        var currentTurns = board.GetTurnsLeft();
        if(currentTurns != lastTurnCount)
            UpdateDisplay();
    }

    void UpdateDisplay()
    {
        int turnsLeft = board.GetTurnsLeft();
        // lastTurnCount starts at 0, so the first display never flashes; after that, only an
        // increase triggers the flash.
        if (turnsLeft > lastTurnCount && lastTurnCount != 0 && animator)
        {
            animator.SetTrigger("flash");
        }
        lastTurnCount = turnsLeft;

        label.text = turnsLeft.ToString();

        // The label is blank in the tutorial and when the turn count is negative.
        if (GlobalSceneState.GetInstance().IsTutorial() || turnsLeft < 0)
        {
            label.text = string.Empty;
        }
    }
}
