using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lays the level's floor, a tile under each column of the grid, and tints the inventory band.
/// </summary>
public class FloorCreator : MonoBehaviour {
    [HideInInspector]
    public Color floorColor;
    [HideInInspector]
    public Color inventoryColor;
    [HideInInspector]
    public GridManager grid;
    [HideInInspector]
    public Sprite floorBackGroundTop;
    public SpriteRenderer inventoryBackGround;
    private List<GameObject> tiles = new List<GameObject>();

    /// <summary>
    /// Replaces the last level's floor.
    /// </summary>
    public void Prepare()
    {
        foreach (GameObject tile in tiles)
        {
            Destroy(tile);
        }
        tiles.Clear();
        for (int x = 0; x < grid.Column; x++)
        {
            GameObject tile = new GameObject("Floor " + x);
            tile.transform.parent = transform;
            tile.transform.position = grid.CoordinateToWorldPosition(new Vector2(x, -1));
            tile.transform.localScale = new Vector3(grid.blockSizeX, grid.blockSizeY, 1);
            SpriteRenderer sprite = tile.AddComponent<SpriteRenderer>();
            sprite.sprite = floorBackGroundTop;
            sprite.color = floorColor;
            tiles.Add(tile);
        }
        inventoryBackGround.color = inventoryColor;
    }
}
