using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The character's way from the entry to the exit. It stands in a free cell with a block or a piece's
/// cell under it, or on the bottom row; each step goes to the next column, left or right, on the same
/// row or one row up or down.
/// </summary>
public class ResolvePath : MonoBehaviour {
    public AudioSource audioPango;
    public AudioClip objectifSound;
    public LevelMap map;
    public GridManager grid;
    public float stepTime = .25f;

    /// <summary>
    /// The cells from map.positionEnter to map.positionExit, or null when there is no way.
    /// </summary>
    public List<Vector2> FindPath()
    {
        Dictionary<Vector2, Vector2> cameFrom = new Dictionary<Vector2, Vector2>();
        Queue<Vector2> open = new Queue<Vector2>();
        if (CanStand(map.positionEnter))
        {
            cameFrom[map.positionEnter] = map.positionEnter;
            open.Enqueue(map.positionEnter);
        }
        while (open.Count > 0)
        {
            Vector2 cell = open.Dequeue();
            if (cell == map.positionExit)
            {
                List<Vector2> path = new List<Vector2> { cell };
                while (path[0] != map.positionEnter)
                {
                    path.Insert(0, cameFrom[path[0]]);
                }
                return path;
            }
            for (int dx = -1; dx <= 1; dx += 2)
            {
                for (int dy = -1; dy <= 1; dy++)
                {
                    Vector2 next = cell + new Vector2(dx, dy);
                    if (!cameFrom.ContainsKey(next) && CanStand(next))
                    {
                        cameFrom[next] = cell;
                        open.Enqueue(next);
                    }
                }
            }
        }
        return null;
    }

    private bool CanStand(Vector2 cell)
    {
        int x = (int)cell.x;
        int y = (int)cell.y;
        return map.IsFree(x, y) && (y == 0 || map.GetBlockAt(x, y - 1) != null);
    }

    /// <summary>
    /// From the entry, a cell each stepTime, standing half a cell up.
    /// </summary>
    public IEnumerator Walk(List<Vector2> path)
    {
        transform.position = GetComponent<PangoEnter>().currentLevel.GetEnterPositionIRL();
        foreach (Vector2 cell in path)
        {
            yield return new WaitForSeconds(stepTime);
            transform.position = grid.CoordinateToWorldPosition(cell + Vector2.up / 2);
        }
    }
}
