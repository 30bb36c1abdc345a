/*
 * Builds and tears down one puzzle level and switches the camera between the menu and a level.
 * LaunchNewLevel runs CameraFade.Intro, whose callback calls PrepareLevel. PrepareLevel clears the
 * previous level's blocks, inventory pieces, background and goal, loads the level data, places
 * blocks with sprites chosen from their neighbours, spawns inventory pieces that share one array
 * of slot offsets, and positions the goal and pango. LevelIsReadyFadeOut then centres the camera
 * and enters the Preparation state. GoBackToMenu reverses this by destroying the level objects and
 * restoring the camera size, child scale and position.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LevelManager : MonoBehaviour {
    /// <summary>
    /// Default level path, passed to PrepareLevel by LaunchNewLevelPreparation.
    /// </summary>
    public string levelPath = "Resources/Levels/test.xml";
    [HideInInspector]
    public GameObject ObjectToReach;
    public GameObject ObjectToReachSprite;
    public PangoEnter pango;
    public LevelMap map;
    public GridManager grid;
    public GameObject blocksMenu;
    public GameObject blocBase;
    public GameObject backGround;
    public GameObject Inventory;
    public FloorCreator floor;    
    public Sprite OnFloorSprite;
    public Color FloorColor;
    public Color InventoryColor;
    public string spriteSheetName;
    /// <summary>
    /// Blocks instantiated by GetBlock for the current level; ErasePreviousBlocks destroys and
    /// clears them, so the list must exist before that runs.
    /// </summary>
    private List<GameObject> blocks;
    /// <summary>
    /// Inventory pieces spawned by AddInventory; PrepareLevel replaces it with a new list.
    /// </summary>
    private List<GameObject> inventory;
    private int currentBlocPool;
    [HideInInspector]
    public bool playStory;
    public float scaleRatio = 10f;
    /// <summary>
    /// Suffix stripped from inventory piece names before Resources.Load, whose paths take no file
    /// extension.
    /// </summary>
    private string toEraze = ".prefab";
    private SpriteSheetDB spriteDB;
    public int idCurrentWorld;
    public int idCurrentLvl;
    private CameraFade cam;

    /// <summary>
    /// Camera position saved on first level entry and restored by GoBackToMenuFade.
    /// </summary>
    private Vector3 orginalPosition;
    private GameObject bg;
    /// <summary>
    /// Orthographic size read at Start; the level uses ten times this size and the menu uses it as
    /// is.
    /// </summary>
    private float initialCamSize;
    public bool isFollowing;
    /// <summary>
    /// Holds LaunchNewLevel's argument until the CameraFade callback runs, since that callback
    /// takes no parameters.
    /// </summary>
    private bool tmpReposition;

    /// <summary>
    /// Destroys the pieces but keeps the list; in Unity, destroyed entries then compare equal to
    /// null, which the null check skips on a later pass.
    /// </summary>
    public void DestroyOnlyInventory()
    {
        if (inventory != null)
        {
            for (int i = 0; i < inventory.Count; i++)
            {
                if (inventory[i] != null)
                {
                    Destroy(inventory[i]);
                }
            }
        }
    }

    /// <summary>
    /// Same teardown as the start of PrepareLevel, without loading anything. When blocks is null it
    /// is created instead of erased, so later calls can rely on it.
    /// </summary>
    public void DestroyObjects()
    {
        if (inventory != null)
        {
            for (int i = 0; i < inventory.Count; i++)
            {
                if (inventory[i] != null)
                {
                    Destroy(inventory[i]);
                }
            }
        }
        if (blocks != null)
        {
            ErasePreviousBlocks();
        }
        else
        {
            blocks = new List<GameObject>();
        } 
        if (bg != null)
        {
            Destroy(bg);
            bg = null;

        }
        if (ObjectToReach != null)
        {
            Destroy(ObjectToReach);
        }
    }

    /// <summary>
    /// Order matters: LoadLevel sets map.positionExit and map.positionEnter, which the goal and
    /// pango placement read afterwards. callBack runs synchronously at the end, after the floor is
    /// prepared.
    /// </summary>
    public void PrepareLevel(string lvlPath, System.Action callBack)
    {
        if (inventory != null)
        {
            for (int i = 0; i < inventory.Count; i++)
            {
                if (inventory[i] != null)
                {
                    Destroy(inventory[i]);
                }
            }
        }
        inventory = new List<GameObject>();
        // Must be loaded before LoadLevel, because AddBlocks looks up the sprite sheet in
        // spriteDB.
        spriteDB = SpriteSheetDB.LoadOrCreat();
        pango.currentLevel = this;
        
        if (blocks != null)
        {
            ErasePreviousBlocks();
        }
        else
        {
            blocks = new List<GameObject>();
        } 

        if (bg != null)
        {
            Destroy(bg);
            bg = null;

        }
        if (ObjectToReach != null)
        {
            Destroy(ObjectToReach);
        }
        

        LoadLevel(lvlPath, DebugDOne);
        pango.LevelLoad(true);
        // The goal gets the Grid sorting layer on whichever renderer it has, a SendMessage set to
        // call WakeMeUp on pango in the Preparation state, an Objectif reusing pango's audio
        // source and clip, and a 1x1 trigger collider.
        ObjectToReach = Instantiate(ObjectToReachSprite);
        ObjectToReach.name = "Objectif";
        if (ObjectToReach.GetComponent<MeshRenderer> () != null)
        {
            ObjectToReach.GetComponent<MeshRenderer>().sortingLayerName = "Grid";
        }
        if (ObjectToReach.GetComponent<SpriteRenderer> () != null)
        {
            ObjectToReach.GetComponent<SpriteRenderer>().sortingLayerName = "Grid";
        }
        ObjectToReach.AddComponent<SendMessage>();
        ObjectToReach.GetComponent<SendMessage>().enabled = true;
        ObjectToReach.GetComponent<SendMessage>().target = pango.gameObject;
        ObjectToReach.GetComponent<SendMessage>().toCall = "WakeMeUp";
        ObjectToReach.GetComponent<SendMessage>().gameState = GameMode.States.Preparation;
        ObjectToReach.AddComponent<Objectif>();
        ObjectToReach.GetComponent<Objectif>().audioPango = pango.GetComponent<ResolvePath>().audioPango;
        ObjectToReach.GetComponent<Objectif>().objectifSound = pango.GetComponent<ResolvePath>().objectifSound;
        ObjectToReach.AddComponent<BoxCollider2D>();
        ObjectToReach.GetComponent<BoxCollider2D>().size = new Vector2(1, 1);
        ObjectToReach.GetComponent<BoxCollider2D>().isTrigger = true;
        ObjectToReach.transform.position = grid.CoordinateToWorldPosition(map.positionExit);
        // Scaling by 10 also scales the 1x1 trigger collider added above.
        ObjectToReach.transform.localScale *= 10;
        pango.GetComponent<PangoSuccess>().goal = ObjectToReach;
        grid.objectif = ObjectToReach;
        pango.gameObject.transform.position = GetMainCharacterOriginalPosition();
        PrepareFloor();

        callBack.Invoke();
    }

    private void PrepareFloor()
    {
        floor.floorColor = FloorColor;
        floor.inventoryColor = InventoryColor;
        floor.grid = grid;
        floor.floorBackGroundTop = OnFloorSprite;
        floor.Prepare();
    }
    private void DebugDOne()
    {
        Debug.Log("Done !");
    }

    /// <summary>
    /// Erases blocks and purges the map before reading the file, then fills in the exit and enter
    /// positions, background, blocks and inventory. blocks must be non-null here; PrepareLevel
    /// makes sure of that.
    /// </summary>
    public void LoadLevel(string levelName, System.Action callback)
    {
        ErasePreviousBlocks();
        map.Purge();
        LevelData lvl = LevelData.Load(levelName);
        grid.levelName = levelName;
        map.positionExit = lvl.positionEnd;
        map.positionEnter = lvl.positionCharacter;
        CreatLevelBorders(lvl);
        AddBlocks(lvl);
        AddInventory(lvl);

        callback.Invoke();
    }
    /// <summary>
    /// Slot offsets shared by reference with every inventory piece of the current level.
    /// </summary>
    float[] positions = new float[10];
    /// <summary>
    /// Each piece records its start slot j in nbPiecesInventoryTmp and keeps a reference to this
    /// same array, so PuzzlePieceDrag reads its inventory x as positions[j]. Example: starting at
    /// -35, a piece with 2 children moves the offset to floor(-35 + 16.5) = -19, so slots 0 and 1
    /// hold -35 and -19.
    /// </summary>
    private void AddInventory(LevelData lvl)
    {
        // A slot for each piece, and one more for the end of the last piece.
        positions = new float[1 + lvl.inventory.Sum(piece => piece.quantity)];
        for (int i = 0; i < positions.Length; i++)
        {
            positions[i] = 0;
        }


        int j = 0;
        int decalage = -40 + 5;
        positions[0] = decalage;
        for (int i = 0; i < lvl.inventory.Length; i++)
        {
            for (int nb = 0; nb < lvl.inventory[i].quantity; nb++)
            {
                string safe = lvl.inventory[i].gameObjectName.Replace(toEraze, string.Empty);
                UnityEngine.Object thePiece = Resources.Load("Prefab/Blocks/" + safe);
                // Each piece starts under the Inventory object at local (0, -40, 90), scaled to
                // one grid cell. Its PuzzlePieceDrag.Start then sends it to its slot.
                GameObject maPiece = Instantiate(thePiece, new Vector3(0, -1, 0), Quaternion.identity) as GameObject;
                maPiece.transform.parent = this.Inventory.transform;
                maPiece.transform.localPosition = new Vector3(0, -40, 90);
                maPiece.transform.localScale = new Vector3(grid.blockSizeX, grid.blockSizeY, 1);
                maPiece.GetComponent<PuzzlePiecePropertyMain>().SetProperties(lvl.inventory[i]);
                maPiece.GetComponent<PuzzlePieceDrag>().grid = grid;
                inventory.Add(maPiece);
                decalage = Mathf.FloorToInt(decalage + maPiece.transform.childCount * 8.25f);
                // The piece's slot holds its own start offset; the next slot gets its end.
                maPiece.GetComponent<PuzzlePieceDrag>().nbPiecesInventoryTmp = j;
                positions[++j] = decalage;
                maPiece.GetComponent<PuzzlePieceDrag>().positions = positions;
            }
        }
        for (int i = 0; i < positions.Length; i++)
        {
            Debug.Log(positions[i]);
        }
    }

  
    
    /// <summary>
    /// Runs in two passes. The first creates every block and registers it in the map. The second
    /// picks each block's sprite from its four neighbours, so every block must be registered first.
    /// If no sheet is named spriteSheetName, the blocks stay placed with the blocBase sprite.
    /// </summary>
    private void AddBlocks(LevelData lvl)
    {
        foreach (PuzzlePiecePropertyData piecesData in lvl.blocks)
        {
            GameObject muniPuzzlePiece = GetBlock();
            muniPuzzlePiece.name = "Block " + piecesData.position.x + "_" + piecesData.position.y;
            PuzzlePieceProperty myScript = muniPuzzlePiece.GetComponent<PuzzlePieceProperty>();
            myScript.InitType(piecesData.type);
            myScript.orientation = piecesData.orientation;
            // Each orientation step turns the block 90 degrees clockwise. The sprite choice below
            // may overwrite this rotation.
            muniPuzzlePiece.transform.rotation = Quaternion.Euler(0, 0, -90 * myScript.orientation);
            muniPuzzlePiece.transform.position = grid.CoordinateToWorldPosition(piecesData.position);
            muniPuzzlePiece.transform.localScale =  new Vector3(grid.blockSizeX, grid.blockSizeY, 1);
            map.SetPieceProperty(myScript, (int)piecesData.position.x, (int)piecesData.position.y);
        }
        SpriteSheetPB spriteSheet = spriteDB.spriteSheets.Find(sp => sp.name == spriteSheetName);
        if (spriteSheet == null)
        {
            Debug.LogError("Sprite sheet named '" + spriteSheetName + "' isn't found. Please check it;");
            return;
        }
        for (int i = 0; i < lvl.blocks.Length; i++)
        {
            

            PuzzlePieceProperty block = map.GetBlockAt((int)lvl.blocks[i].position.x, (int)lvl.blocks[i].position.y);


            SpriteRenderer sprite = block.GetComponent<SpriteRenderer>();
            // Each flag is true when that neighbour cell holds no block.
            bool plus1x = map.GetBlockAt((int)lvl.blocks[i].position.x + 1, (int)lvl.blocks[i].position.y) == null;
            if (plus1x && lvl.blocks[i].position.x == grid.Column - 1)
            {
                plus1x = true;
            }
            bool minus1x = map.GetBlockAt((int)lvl.blocks[i].position.x - 1, (int)lvl.blocks[i].position.y) == null;
            if (minus1x && lvl.blocks[i].position.x == 0)
            {
                minus1x = true;
            }
            bool plus1y = map.GetBlockAt((int)lvl.blocks[i].position.x, (int)lvl.blocks[i].position.y + 1) == null;
            // On the last line, the neighbour past the edge counts as occupied, so it adds nothing
            // to count.
            if (plus1y  && lvl.blocks[i].position.y == grid.Line - 1)
            {
                plus1y = false;
            }
            bool minus1y = map.GetBlockAt((int)lvl.blocks[i].position.x, (int)lvl.blocks[i].position.y - 1) == null;
            // Example: empty cells above and below only give count 2 with minus1y and plus1y, which
            // selects the straight sprite 4 unrotated.
            int count = 0;
            if (minus1y) count++;
            if (plus1y) count++;
            if (plus1x) count++;
            if (minus1x) count++;

            // End blocks keep their sprite. Block and Star types pick a sprite index from count
            // and from which sides are open.
            if (block.blockType == PuzzlePieceProperty.BlockType.End)
            {
                continue;
            }
            else if (block.blockType == PuzzlePieceProperty.BlockType.Block)
            {
                if (count == 1)
                {
                    // With one open side, a y opening uses sprite 0, turned 180 when it is plus y.
                    // An x opening uses sprite 5, turned 180 when it is minus x.
                    if (minus1y || plus1y)
                    {
                        sprite.sprite = spriteSheet.mySprite[0];
                        if (plus1y)
                        {
                            sprite.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
                        }
                    }
                    else
                    {
                        if (minus1x)
                        {
                            sprite.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
                        }
                        sprite.sprite = spriteSheet.mySprite[5];
                    }
                }
                else if (count == 2)
                {
                    if ((minus1y && plus1y) || (plus1x && minus1x))
                    {
                        sprite.sprite = spriteSheet.mySprite[4];
                        if (!minus1y)
                        {
                            sprite.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
                        }
                    }
                    else
                    {
                        // Two adjacent open sides use corner sprite 2. Minus y with plus x stays
                        // unrotated, plus y with plus x turns -90, plus y with minus x turns 180,
                        // and minus y with minus x turns 90.
                        sprite.sprite = spriteSheet.mySprite[2];
                        if (!minus1y && !plus1x)
                        {
                            sprite.gameObject.transform.rotation = Quaternion.Euler(new Vector3(0,0,180));
                        }
                        else if (!minus1y && plus1x)
                        {
                            sprite.gameObject.transform.rotation = Quaternion.Euler(new Vector3(0, 0, -90));

                        }
                        else if (minus1y && plus1x)
                        {
                            sprite.gameObject.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));

                        }
                        else
                        {
                            sprite.gameObject.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));

                        }
                    }
                }
                else if (count == 3)
                {
                    // Three open sides use sprite 3. Exactly one flag is false, so at most one
                    // rotation applies: closed minus y gives 180, closed plus x 90, closed minus x
                    // -90, and closed plus y none.
                    sprite.sprite = spriteSheet.mySprite[3];
                    if (!minus1y)
                    {
                        sprite.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
                    }
                    if (!plus1x)
                    {
                        sprite.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
                    }
                    if (!minus1x)
                    {
                        sprite.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -90));
                    }
                }
                else if (count == 4)
                {
                    sprite.sprite = spriteSheet.mySprite[6];
                }
                else
                {
                    // Zero open sides use sprite 1.
                    sprite.sprite = spriteSheet.mySprite[1];
                }
            }
            else if (block.blockType == PuzzlePieceProperty.BlockType.Star)
            {
                // Stars use sprite 8 for three open sides, 9 for two and 7 otherwise.
                if (count == 3)
                {
                    sprite.sprite = spriteSheet.mySprite[8];
                }
                else if (count == 2)
                {
                    sprite.sprite = spriteSheet.mySprite[9];
                }
                else
                {
                    sprite.sprite = spriteSheet.mySprite[7];
                }
            }
        }
    }

    /// <summary>
    /// Places the background under the grid's parent, scaled by scaleRatio. Only x and y of
    /// offsetCenter are scaled, and the Vector2 cast makes z 0. For example, offsetCenter (1, 2, 5)
    /// with ratio 10 puts the background at the grid position minus (10, 20, 0).
    /// </summary>
    private void CreatLevelBorders(LevelData lvl)
    {
        bg = Instantiate(backGround);
        bg.SetActive(true);
        bg.transform.parent = grid.transform.parent;
        bg.transform.localScale *= scaleRatio;
        Vector3 center = bg.GetComponent<PrefabPositionReference>().offsetCenter;
        center = (Vector3) ((Vector2) center * scaleRatio) ;
        bg.transform.position = grid.transform.position - center;
    }

    /// <summary>
    /// Also resets currentBlocPool to 0.
    /// </summary>
    public void ErasePreviousBlocks()
    {
        currentBlocPool = 0;
        for (int i = 0; i < blocks.Count; i++)
        {
            Destroy(blocks[i]);
        }
        blocks.Clear();
    }
    
    /// <summary>
    /// Every block is parented to the grid and recorded in blocks, so ErasePreviousBlocks can
    /// destroy it.
    /// </summary>
    GameObject GetBlock()
    {
        GameObject newBlock = Instantiate(blocBase);
        newBlock.transform.parent = grid.transform;
        blocks.Add(newBlock);
        blocks[blocks.Count - 1].SetActive(true);
        return blocks[blocks.Count - 1];
    }

    /// <summary>
    /// Offsets the enter cell by half a cell, lower in x and higher in y: enter (3, 4) gives (2.5,
    /// 4.5) before conversion.
    /// </summary>
    public Vector3 GetMainCharacterOriginalPosition()
    {
        return grid.CoordinateToWorldPosition(new Vector2(map.positionEnter.x - 1.0f / 2.0f, map.positionEnter.y + 0.5f));
    }

    /// <summary>
    /// Reads the enter position from LevelMap.instance rather than map, offset half a cell in y
    /// only.
    /// </summary>
    public Vector3 GetEnterPositionIRL()
    {
        return grid.CoordinateToWorldPosition((LevelMap.instance.positionEnter) + Vector2.up / 2);
    }

    /// <summary>
    /// grid.nbPiecesInventory goes back to -1 before the new pieces add their child counts to it in
    /// PuzzlePieceDrag.
    /// </summary>
    public void LaunchNewLevel(bool myAction)
    {
        cam.ObjDectivation(2);
        tmpReposition = myAction;
        grid.nbPiecesInventory = -1;
        cam.Intro(LaunchNewLevelPreparation, idCurrentLvl);
    }

    private void LaunchNewLevelPreparation()
    {
        // With repositioning, the camera gets ten times its Start size and its first child is
        // scaled up tenfold; GoBackToMenuFade undoes both. The CanvasScaler is disabled and
        // re-enabled after the size change so its enable handling runs again.
        if (tmpReposition)
        {
            if (Camera.main.orthographicSize != initialCamSize * 10f)
            {
                Camera.main.orthographicSize = initialCamSize * 10f;
                CanvasScaler canvas = Camera.main.GetComponentInChildren<CanvasScaler>();
                canvas.enabled = false;
                canvas.enabled = true;
            }
            Camera.main.transform.GetChild(0).transform.localScale *= 10;
        }
        
        cam.ObjDectivation(0);
        cam.ObjActivation(1);
        PrepareLevel(levelPath, LevelIsReadyFadeOut);
    }
    
    /// <summary>
    /// The menu camera position is stored only while isFollowing is false, so entering another
    /// level does not overwrite it. The camera is then centred on the grid plus grid.cameraOffset
    /// and keeps its z.
    /// </summary>
    public void LevelIsReadyFadeOut()
    {
        if (!isFollowing)
        {
            orginalPosition = Camera.main.transform.position;
            isFollowing = true;
        }
        Camera.main.transform.position = new Vector3(grid.transform.position.x, grid.transform.position.y, Camera.main.transform.position.z) 
                                        + grid.cameraOffset;
        cam.Outro(LevelIsReady);
    }

    public void LevelIsReady()
    {
        GameMode.instance.ChangeState(GameMode.States.Preparation);
    }

    void Start()
    {
        cam = Camera.main.gameObject.GetComponent<CameraFade>();
        initialCamSize = Camera.main.orthographicSize;
    }

    /// <summary>
    /// Uses the same nbPiecesInventory reset as LaunchNewLevel; the teardown runs in the Intro
    /// callback.
    /// </summary>
    public void GoBackToMenu()
    {
        grid.nbPiecesInventory = -1;
        cam.Intro(GoBackToMenuFade, 1);
    }

    /// <summary>
    /// Destroys the level, restores the Start camera size and divides the first child's scale by
    /// 10. With playStory set, the Outro swipes left through FromBack and clears the flag;
    /// otherwise it shows pango's buttons.
    /// </summary>
    void GoBackToMenuFade()
    {
        DestroyObjects();
        if (Camera.main.orthographicSize != initialCamSize)
        {
            Camera.main.orthographicSize = initialCamSize;
        }
        Camera.main.transform.GetChild(0).transform.localScale /= 10;
        if (playStory)
        {
            cam.Outro(FromBack);
            playStory = false;
        }
        else
        {
            cam.Outro(pango.GetComponent<PangoEnter>().PrintButtons);
        }
        cam.ObjDectivation(1);
        cam.ObjActivation(0);
        cam.ObjActivation(2);
        Camera.main.transform.position = orginalPosition;
    }

    public void FromBack()
    {
        FindObjectOfType<Swipe>().SwipeLeft();
    }

    /// <summary>
    /// Turns off every MonoBehaviour on each inventory piece, PuzzlePieceDrag included, so its
    /// OnTouch returns false. inventory must exist, meaning PrepareLevel has run.
    /// </summary>
    public void DisableBlocksScript()
    {
        for(int i = 0; i < inventory.Count; i++)
        {
            MonoBehaviour[] scripts = inventory[i].GetComponents<MonoBehaviour>();
            for (int j = 0; j < scripts.Length; j++)
            {
                scripts[j].enabled = false;
            }
        }
    }
}
