/*
 * A monolith-to-monolith connection, the tiles it covers, and its visual beam.
 */
using System.Collections.Generic;
using UnityEngine;

public struct MonolithBeam
{
    public GamePiece_Monolith mMonoA;
    public GamePiece_Monolith mMonoB;
    public List<GridCoordAxial> mCoveredTiles;
    public GameObject mBeam; //the beam that is visualizing this connection
}
