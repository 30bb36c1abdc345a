using UnityEngine;
using System.IO;
using System.Xml.Serialization;

/// <summary>
/// A level file, read from under Application.dataPath: the character's entry cell, the exit cell, the
/// wall blocks and the inventory.
/// </summary>
public class LevelData {
    public Vector2 positionCharacter;
    public Vector2 positionEnd;
    public PuzzlePiecePropertyData[] blocks;
    public PuzzlePiecePropertyData[] inventory;

    public static LevelData Load(string path)
    {
        using (FileStream stream = File.OpenRead(Application.dataPath + "/" + path))
        {
            return (LevelData)new XmlSerializer(typeof(LevelData)).Deserialize(stream);
        }
    }
}

/// <summary>
/// A wall block of a level file, or an inventory entry, which also names the piece's prefab and how
/// many of it the inventory holds.
/// </summary>
public class PuzzlePiecePropertyData {
    public Vector2 position;
    public PuzzlePieceProperty.BlockType type;
    public int orientation;
    public string gameObjectName;
    public int quantity;
}
