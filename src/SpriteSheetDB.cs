using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The asset, in Resources, that holds the sprite sheets of the wall blocks.
/// </summary>
public class SpriteSheetDB : ScriptableObject {
    public List<SpriteSheetPB> spriteSheets = new List<SpriteSheetPB>();

    /// <summary>
    /// The asset from Resources, or an empty one when there is none.
    /// </summary>
    public static SpriteSheetDB LoadOrCreat()
    {
        SpriteSheetDB db = Resources.Load("SpriteSheetDB") as SpriteSheetDB;
        if (db == null)
        {
            db = CreateInstance<SpriteSheetDB>();
        }
        return db;
    }
}

/// <summary>
/// One sheet: the ten wall sprites that AddBlocks picks from.
/// </summary>
[System.Serializable]
public class SpriteSheetPB {
    public string name;
    public Sprite[] mySprite = new Sprite[10];
}
