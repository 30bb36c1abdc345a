using UnityEngine;

/// <summary>
/// What stands in each cell of the grid, a wall block or a piece's cell, and the level's entry and
/// exit cells.
/// </summary>
public class LevelMap : MonoBehaviour {
    public static LevelMap instance;
    public GridManager grid;
    [HideInInspector]
    public Vector2 positionEnter;
    [HideInInspector]
    public Vector2 positionExit;
    private PuzzlePieceProperty[,] cells;

    void Start()
    {
        instance = this;
    }

    /// <summary>
    /// Frees every cell, in a table the grid's size.
    /// </summary>
    public void Purge()
    {
        cells = new PuzzlePieceProperty[grid.Column, grid.Line];
    }

    /// <summary>
    /// Puts a block or a piece's cell in a cell; null frees it.
    /// </summary>
    public void SetPieceProperty(PuzzlePieceProperty piece, int x, int y)
    {
        cells[x, y] = piece;
    }

    /// <summary>
    /// What stands in the cell; null when it is free or outside the grid.
    /// </summary>
    public PuzzlePieceProperty GetBlockAt(int x, int y)
    {
        return IsInside(x, y) ? cells[x, y] : null;
    }

    public bool IsFree(int x, int y)
    {
        return IsInside(x, y) && cells[x, y] == null;
    }

    private bool IsInside(int x, int y)
    {
        return x >= 0 && y >= 0 && x < grid.Column && y < grid.Line;
    }
}
