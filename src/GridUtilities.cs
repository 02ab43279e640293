/*
 * Hex-grid coordinate math across three systems: cube coordinates whose x, y and z sum to zero,
 * axial coordinates that keep x as q and z as r, and row-offset coordinates. GridUtilities
 * converts between them, lists neighbours and rings, rotates by 60-degree steps, and maps between
 * world-space offsets and cells. PositionToAxial and CubeToPosition are built on the same corner
 * layout, so each inverts the other.
 */
using UnityEngine;
using System.Collections.Generic;

public class GridCoordOffset {
    public int column;
    public int row;

    public GridCoordOffset(int Column, int Row)
    {
        this.column = Column;
        this.row = Row;
    }
}

/// <summary>
/// GridCoordCube is a class without an Equals override, so == and dictionary lookups compare it by
/// reference, unlike the axial and tri structs.
/// </summary>
[System.Serializable]
public class GridCoordCube {
    public int x, y, z;

    public GridCoordCube(int X, int Y, int Z)
    {
        this.x = X;
        this.y = Y;
        this.z = Z;
    }

    public override string ToString()
    {
        return string.Format("({0},{1},{2})", x, y, z);
    }
}

[System.Serializable]
public struct GridCoordAxial {
    public int q, r;

    public GridCoordAxial(int Q, int R)
    {
        this.q = Q;
        this.r = R;
    }

    public override string ToString()
    {
        return string.Format("({0},{1})",q,r);
    }

    //DEFINE EQUALS SO THAT THIS CAN LIVE IN A DICTIONARY AS A KEY WITHOUT MEMORY ADDRESS COMPARISON EVER BEING USED!!
    public bool Equals(GridCoordAxial other)
    {
        return q == other.q && r == other.r;
    }

    public override bool Equals(object other)
    {
        if (other is GridCoordAxial)
        {
            GridCoordAxial otherAxial = (GridCoordAxial)other;
            return q == otherAxial.q && r == otherAxial.r;
        }
        return false;
    }

    public static bool operator ==(GridCoordAxial a, GridCoordAxial b)
    {
        return a.Equals(b);
    }

    public static bool operator !=(GridCoordAxial a, GridCoordAxial b)
    {
        return !(a == b);
    }

    /// <summary>
    /// Equal coordinates always produce equal hashes, as dictionary keys require. For example,
    /// (1,2) and (2,1) both hash to 3 but still compare unequal.
    /// </summary>
    public override int GetHashCode()
    {
        return q ^ r;
    }
}
[System.Serializable]
public struct GridCoordTri
{
    public int x, y, z;

    public GridCoordTri(int Q, int R, int S)
    {
        this.x = Q;
        this.y = R;
        this.z = S;
    }

    public override string ToString()
    {
        return string.Format("({0},{1},{2})", x, y, z);
    }

    public bool Equals(GridCoordTri other)
    {
        return x == other.x && y == other.y && z == other.z;
    }

    public override bool Equals(object other)
    {
        if (other is GridCoordTri)
        {
            GridCoordTri otherTri = (GridCoordTri)other;
            return x == otherTri.x && y == otherTri.y && z == otherTri.z;
        }
        return false;
    }

    public static bool operator ==(GridCoordTri a, GridCoordTri b)
    {
        return a.Equals(b);
    }

    public static bool operator !=(GridCoordTri a, GridCoordTri b)
    {
        return !(a == b);
    }

    public static GridCoordTri operator +(GridCoordTri a, GridCoordTri b)
    {
        return new GridCoordTri(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public override int GetHashCode()
    {
        return x ^ y ^ z;
    }
}

public class GridUtilities : MonoBehaviour {

	public static float GRID_RADIUS = 1.0f;

	public static bool ValidGridIdx(int idx, int gridSize)
	{
		return (idx >= 0 && idx < gridSize);
	}

	/// <summary>
	/// Row-major index: row 2, col 3 with 5 columns gives 13. Any row or column outside the grid
	/// returns -1.
	/// </summary>
	public static int ConvertRowColToGridIdx(int row, int col, int maxRows, int maxCols)
    {
        if (row < 0 || row >= maxRows || col < 0 || col >= maxCols) {
            return -1;
        }
        return (row * maxCols) + col;
    }
    /// <summary>
    /// Inverse of the above, with no range check: 13 with 5 columns gives row 2, col 3. maxCols
    /// must be non-zero.
    /// </summary>
    public static void ConvertGridIdxToRowAndCol(int index, out int row, out int col, int maxCols)
    {
        row = (index / maxCols);
        col = (index % maxCols);
    }

    /// <summary>
    /// Shared scratch buffer, so AreLocationsAdjacent allocates nothing per call.
    /// </summary>
    private static GridCoordAxial[] adjacentHelper = new GridCoordAxial[6];
    /// <summary>
    /// outLocations must hold at least six entries. The six offsets equal cubeDirections read as
    /// axial pairs, but in a different order.
    /// </summary>
    public static void GetAdjacentAxialLocations(GridCoordAxial myLocation, GridCoordAxial[] outLocations)
    {
        outLocations[0] = new GridCoordAxial(myLocation.q + 1, myLocation.r - 1);
        outLocations[1] = new GridCoordAxial(myLocation.q + 1, myLocation.r);
        outLocations[2] = new GridCoordAxial(myLocation.q, myLocation.r + 1);
        outLocations[3] = new GridCoordAxial(myLocation.q - 1, myLocation.r + 1);
        outLocations[4] = new GridCoordAxial(myLocation.q - 1, myLocation.r);
        outLocations[5] = new GridCoordAxial(myLocation.q, myLocation.r - 1);
    }

    public static bool AreLocationsAdjacent(GridCoordAxial a, GridCoordAxial b)
    {
        GridUtilities.GetAdjacentAxialLocations(a, adjacentHelper);

        for (int i = 0; i < 6; ++i)
        {
            if (adjacentHelper[i] == b)
            {
                return true;
            }
        }

        return false;
    }


    /// <summary>
    /// Odd rows shift by half a cell. For example, row 3, column 2 gives x = 2 - (3 - 1) / 2 = 1, z
    /// = 3 and y = -4, keeping the sum at zero.
    /// </summary>
    public static GridCoordCube Convert_OffsetToCube(int row, int column)
    {
        int x = column - (row - (row & 1)) / 2;
        int z = row;
        int y = -x - z;

        return new GridCoordCube(x, y, z);
    }

    public static GridCoordOffset ConvertCubeToOffset(GridCoordCube cube)
    {
        // Inverse of Convert_OffsetToCube: cube (1,-4,3) gives column 1 + (3 - 1) / 2 = 2 and row
        // 3.
        int column = cube.x + (cube.z - (cube.z&1)) / 2;
        int row = cube.z;

        return new GridCoordOffset(column, row);
    }

    public static GridCoordCube AddCubeCoord(GridCoordCube coord, GridCoordCube add)
    {
        return new GridCoordCube(coord.x + add.x, coord.y + add.y, coord.z + add.z);
    }

    public static GridCoordCube ScaleCubeCoord(GridCoordCube coord, int scale)
    {
        return new GridCoordCube(coord.x * scale, coord.y * scale, coord.z * scale);
    }

    public static GridCoordAxial ConvertCubeToAxial(GridCoordCube cube)
    {
        return new GridCoordAxial(cube.x, cube.z);
    }

    public static GridCoordCube ConvertAxialToCube(GridCoordAxial axial)
    {
        int x = axial.q;
        int z = axial.r;
        int y = -x - z;

        return new GridCoordCube(x, y, z);
    }

    static void CubeToAxialFloat(float cx, float cy, float cz, out float q, out float r)
    {
        q = cx;
        r = cz;
    }

    static void AxialToCubeFloat(float q, float r, out float cx, out float cy, out float cz)
    {
        cx = q;
        cz = r;
        cy = -cx - cz;
    }

    static GridCoordCube RoundCubeCoords(float X, float Y, float Z)
    {
        int round_x = Mathf.RoundToInt(X);
        int round_y = Mathf.RoundToInt(Y);
        int round_z = Mathf.RoundToInt(Z);

        float x_diff = Mathf.Abs(round_x - X);
        float y_diff = Mathf.Abs(round_y - Y);
        float z_diff = Mathf.Abs(round_z - Z);

        // Rounding each component separately can break x + y + z = 0, so the component with the
        // largest rounding error is rebuilt from the other two. For example, (0.4, 0.4, -0.8)
        // rounds to (0, 0, -1); y is then rebuilt as 1, giving (0, 1, -1).
        if (x_diff > y_diff && x_diff > z_diff)
        {
            round_x = -round_y - round_z;
        }
        else if (y_diff > z_diff)
        {
            round_y = -round_x - round_z;
        }
        else
        {
            round_z = -round_x - round_y;
        }

        return new GridCoordCube(round_x, round_y, round_z);
    }

    static GridCoordAxial RoundAxialCoords(float q, float r)
    {
        float cx, cy, cz;
        AxialToCubeFloat(q, r, out cx, out cy, out cz);
        GridCoordCube rounded = RoundCubeCoords(cx, cy, cz);
        return ConvertCubeToAxial(rounded);
    }

    public static GridCoordAxial PositionToAxial(Vector3 positionOffset, float radius)
    {
         //X right
         //Z up

        float z = positionOffset.z;
        float x = positionOffset.x;

        //fast 30 deg
        float q = ((z * Mathf.Sqrt(3.0f) / 3.0f - x / 3.0f) / radius);
        //slow -60 deg
        float r = (x * 2.0f / 3.0f / radius);

        return RoundAxialCoords(q, r);
    }


    static Vector3 hex_corner(int i, float pieceRadius)
    {
        // Corner i sits at 60·i − 30 degrees, measured from +z towards +x, so corner 0 is at -30
        // degrees and corner 2 lies on +x.
        float angle_deg = 60 * i - 30;
        float angle_rad = Mathf.Deg2Rad * angle_deg;

        return new Vector3(pieceRadius * Mathf.Sin(angle_rad), 0, pieceRadius * Mathf.Cos(angle_rad));
    }

    public static Vector3 CubeToPosition(GridCoordCube coord, float pieceRadius)
    {
        Vector3 point_x = hex_corner(0, pieceRadius);
        Vector3 point_y = hex_corner(4, pieceRadius);
        Vector3 point_z = hex_corner(2, pieceRadius);

        // Each cube component scales one corner vector. With radius 1, cube (1,-1,0) lands at (0,
        // 0, √3), one cell step along +z.
        return point_x * coord.x + (point_y * coord.y) + (point_z * coord.z);
    }

    public static GridCoordCube RotateCubeCoord(GridCoordCube original, int rotationOffset)
    {
        // Works on a copy, so the original is left unchanged. Each step maps (x,y,z) to
        // (-z,-x,-y), a 60-degree turn, for example (1,-1,0) → (0,-1,1) → (-1,0,1), and six steps
        // return to the start. A negative offset only logs an error.
        GridCoordCube retr = new GridCoordCube(original.x, original.y, original.z);
        if(rotationOffset >= 0)
        {
            int xval, yval, zval;
            for(int i = 0; i < rotationOffset; i++)
            {
                xval = retr.x;
                yval = retr.y;
                zval = retr.z;

                retr.x = -zval;
                retr.y = -xval;
                retr.z = -yval;
            }
        }
        else
        {
            Debug.LogError("Can't do negative rotations");
        }

        return retr;
    }

    /// <summary>
    /// Six unit steps indexed 0 to 5; an index outside that range throws.
    /// </summary>
    static GridCoordCube[] cubeDirections = new GridCoordCube[] 
    { 
        new GridCoordCube(+1, -1, 0), 
        new GridCoordCube(+1, 0, -1), 
        new GridCoordCube(0, +1, -1), 
        new GridCoordCube(-1, +1, 0), 
        new GridCoordCube(-1, 0, +1), 
        new GridCoordCube(0, -1, +1), 
    };

    public static GridCoordCube cubeDirection(int direction)
    {
        return cubeDirections[direction];
    }

    public static GridCoordCube CubeNeighbor(GridCoordCube hex, int direction)
    {
        return AddCubeCoord(hex, cubeDirections[direction]);
    }



	public static Vector3 CubeDirToVectorDir(int dir, Transform gridTransform)
	{
		
		// Turns the grid's forward axis about world up by −60 degrees per direction, so direction
		// 1 turns it 60 degrees anticlockwise seen from above. TransformVector keeps the grid's
		// scale, so the result's length reflects that scale.
		float degrees = -dir * 60.0f;
		Vector3 worldSpaceForwardTF = gridTransform.TransformVector(new Vector3(0, 0, 1));
		
		return Quaternion.AngleAxis(degrees, Vector3.up) * worldSpaceForwardTF;
	}

    public static void GetRingLocations(GridCoordAxial centerLocation, int radius, List<GridCoordAxial> results)
    {
        // Starts radius steps from the centre along direction 4, then walks radius cells along
        // each of the six directions in turn, appending 6 × radius cells. For example, radius 1
        // around (0,0) starts at axial (-1,1). The centre itself is never added, radius 0 adds
        // nothing, and results is not cleared first.
        GridCoordCube ccCenter = ConvertAxialToCube(centerLocation);
        GridCoordCube ccTransitionVector = ScaleCubeCoord(cubeDirection(4), radius);
        GridCoordCube ccIter = AddCubeCoord(ccCenter, ccTransitionVector);
        for (int i = 0; i < 6; ++i)
        {
            for(int j = 0; j < radius; ++j)
            {
                GridCoordAxial axialIter = GridUtilities.ConvertCubeToAxial(ccIter);
                results.Add(axialIter);
                ccIter = CubeNeighbor(ccIter, i);
            }
        }
    }
}
