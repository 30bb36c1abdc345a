using UnityEngine;

/// <summary>
/// On each wall block and on each cell of an inventory piece: its type and its turn in quarter turns.
/// </summary>
public class PuzzlePieceProperty : MonoBehaviour {
    public enum BlockType
    {
        Block,
        End,
        Star,
    }

    public BlockType blockType;
    public int orientation;

    public void InitType(BlockType type)
    {
        blockType = type;
    }
}
