using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// On an inventory piece's root. The piece's cells are its children, each with a PuzzlePieceProperty,
/// at whole local offsets; the piece keeps the cells that it takes in the LevelMap.
/// </summary>
public class PuzzlePiecePropertyMain : MonoBehaviour {
    public enum PiecePlacement
    {
        InGame,
        BadPlacement,
        GravityFailed,
        Droped,
    }

    private List<Vector2> taken = new List<Vector2>();

    /// <summary>
    /// Gives each cell the entry's type and turns the piece by the entry's orientation, -90 degrees a
    /// step as blocks are turned.
    /// </summary>
    public void SetProperties(PuzzlePiecePropertyData data)
    {
        foreach (PuzzlePieceProperty cell in GetComponentsInChildren<PuzzlePieceProperty>())
        {
            cell.InitType(data.type);
        }
        transform.rotation = Quaternion.Euler(0, 0, -90 * data.orientation);
    }

    /// <summary>
    /// With the root on cell (x, y): InGame outside the Preparation state, BadPlacement when a cell
    /// would be outside the grid or taken. Otherwise the piece takes its cells, Droped when one of them
    /// rests on something, GravityFailed when none does.
    /// </summary>
    public PiecePlacement CheckPosition(int x, int y)
    {
        if (GameMode.instance.state != GameMode.States.Preparation)
        {
            return PiecePlacement.InGame;
        }
        List<Vector2> cells = new List<Vector2>();
        foreach (Transform child in transform)
        {
            Vector3 offset = transform.rotation * child.localPosition;
            Vector2 cell = new Vector2(x + Mathf.Round(offset.x), y + Mathf.Round(offset.y));
            if (!LevelMap.instance.IsFree((int)cell.x, (int)cell.y))
            {
                return PiecePlacement.BadPlacement;
            }
            cells.Add(cell);
        }
        Take(cells);
        return Rests() ? PiecePlacement.Droped : PiecePlacement.GravityFailed;
    }

    public void RemoveFromMap()
    {
        foreach (Vector2 cell in taken)
        {
            LevelMap.instance.SetPieceProperty(null, (int)cell.x, (int)cell.y);
        }
        taken.Clear();
    }

    /// <summary>
    /// Moves a piece on the grid down a row, in the LevelMap and on screen, when nothing is under any of
    /// its cells.
    /// </summary>
    public bool Fall()
    {
        if (taken.Count == 0 || Rests())
        {
            return false;
        }
        Take(taken.ConvertAll(cell => cell - Vector2.up));
        transform.position -= new Vector3(0, LevelMap.instance.grid.blockSizeY, 0);
        return true;
    }

    /// <summary>
    /// True when a cell stands on the bottom row, a block or another piece's cell.
    /// </summary>
    private bool Rests()
    {
        foreach (Vector2 cell in taken)
        {
            PuzzlePieceProperty under = LevelMap.instance.GetBlockAt((int)cell.x, (int)cell.y - 1);
            if (cell.y == 0 || (under != null && under.transform.parent != transform))
            {
                return true;
            }
        }
        return false;
    }

    private void Take(List<Vector2> cells)
    {
        RemoveFromMap();
        taken = cells;
        for (int i = 0; i < cells.Count; i++)
        {
            LevelMap.instance.SetPieceProperty(transform.GetChild(i).GetComponent<PuzzlePieceProperty>(), (int)cells[i].x, (int)cells[i].y);
        }
    }
}
