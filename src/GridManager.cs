using UnityEngine;

/// <summary>
/// The level's grid of Column x Line cells, cell (0, 0) at the grid's position, and the inventory band
/// under it, bounded by bottomRightLimitation (its top right corner) and bottomInventoryLimitation (its
/// bottom left corner).
/// </summary>
public class GridManager : MonoBehaviour {
    public int Column;
    public int Line;
    public float blockSizeX;
    public float blockSizeY;
    public Vector2 bottomRightLimitation;
    public Vector2 bottomInventoryLimitation;
    public Vector3 cameraOffset;
    [HideInInspector]
    public string levelName;
    [HideInInspector]
    public GameObject objectif;
    [HideInInspector]
    public int nbPiecesInventory;

    /// <summary>
    /// A cell, or a point between cells, to its world point.
    /// </summary>
    public Vector3 CoordinateToWorldPosition(Vector2 coordinate)
    {
        return transform.position + new Vector3(coordinate.x * blockSizeX, coordinate.y * blockSizeY, 0);
    }

    /// <summary>
    /// The cell nearest to a world point.
    /// </summary>
    public Vector2 WorldPositionToCoordinate(Vector3 position)
    {
        return new Vector2(Mathf.Round((position.x - transform.position.x) / blockSizeX), Mathf.Round((position.y - transform.position.y) / blockSizeY));
    }

    public bool isInGrid(Vector3 position)
    {
        Vector2 cell = WorldPositionToCoordinate(position);
        return cell.x >= 0 && cell.x < Column && cell.y >= 0 && cell.y < Line;
    }

    public bool isInInventory(Vector3 position, Vector3 size, int childCount)
    {
        return position.x >= bottomInventoryLimitation.x && position.x <= bottomRightLimitation.x
            && position.y >= bottomInventoryLimitation.y && position.y <= bottomRightLimitation.y;
    }
}
