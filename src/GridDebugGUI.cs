/*
 * Debug overlay that, on each GUI pass, prints the hovered piece's type and its position in both
 * axial and cube hex coordinates.
 */
using UnityEngine;

public class GridDebugGUI : MonoBehaviour {

    void OnGUI () {
        WorldInteraction worldInteraction = WorldInteraction.Instance();

        if (worldInteraction.HoveredGamePiece) {
            GridCoordAxial location = worldInteraction.HoveredGamePiece.gridLocation;
            GridCoordCube cube = GridUtilities.ConvertAxialToCube(location);
            GUILayout.Label(string.Format("Type: {0}. axial: {1}, cube:{2}", worldInteraction.HoveredGamePiece.mType.ToString(), location, cube.ToString()));
        }
    }
}
