/*
 * Base class for screens that give an assigned default button the UI selection when input is on a
 * gamepad.
 */
using UnityEngine;

public class UIScreen_Base : MonoBehaviour
{
    public GameObject m_DefaultSelected;

    public void SelectDefaultButton()
    {
        if (m_DefaultSelected && ControlMode.GetCurrentControllerMode() == ControlMode.InputMode.GAMEPAD)
        {
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(m_DefaultSelected.gameObject);
        }
    }
}
