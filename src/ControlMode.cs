/*
 * Reports the input mode from Rewired player 0's last active controller. A joystick gives GAMEPAD;
 * anything else, including Rewired not being ready, gives MOUSE. TOUCH and POINTER are never
 * returned here.
 */
using Rewired;
using UnityEngine;

public class ControlMode : MonoBehaviour
{
    public enum InputMode {
        MOUSE,
        TOUCH,
        GAMEPAD,
        POINTER,
        MOUSE_KEYBOARD = MOUSE
    };    

    /// <summary>
    /// Returns null until Rewired is ready, so callers must check.
    /// </summary>
    public static Player GetPlayer()
    {
        if (ReInput.isReady)
        {
            return ReInput.players.GetPlayer(0);       
        }
        return null;
    }

    public static InputMode GetCurrentControllerMode()
    {
        if (ReInput.isReady)
        {
            Player p = GetPlayer();
            if (p != null)
            {
                Controller c = p.controllers.GetLastActiveController();

                if (c != null && c.type == ControllerType.Joystick)
                {
                    return InputMode.GAMEPAD;
                }
            }
        }
        return InputMode.MOUSE;      
    }
}
