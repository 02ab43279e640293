/*
 * Reads the world's hovered game piece when AddToInventory is called.
 */
using UnityEngine;

public class UI_MetaTransplant : MonoBehaviour
{
    public void AddToInventory()
    {
        GamePiece piece = WorldInteraction.Instance().HoveredGamePiece;
    }

}
