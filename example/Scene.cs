// The host's part: Unity would load the game's scene and run its scripts. This builds that scene in
// code, as the Inspector would have set it, plays its frames and passes on the player's touches. The
// art is blank placeholder sprites.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class Scene
{
    /// <summary>
    /// One frame is a sixtieth of a second, and every command plays whole frames of this length.
    /// </summary>
    public const float Frame = 1f / 60;
    public WorldManager worldManager;
    public GridManager grid;
    public PangoEnter pango;
    public GameObject decoration;
    private Text profileName;

    public static Scene Build(string persistentDataPath)
    {
        Engine.Reset();
        // LevelData.Load reads level files relative to dataPath, so levels are looked up beside
        // the running program.
        Application.dataPath = AppContext.BaseDirectory;
        Application.persistentDataPath = persistentDataPath;
        Scene scene = new Scene();
        // Prefabs are assets: an inactive holder keeps them out of the running scene.
        GameObject prefabs = New("Prefabs", null);
        prefabs.SetActive(false);
        GameObject menu = New("Menu", null);
        GameObject menuButtons = New("MenuButtons", null);
        GameObject level = New("Level", null);
        // The level starts hidden, so the menu is what shows first.
        level.SetActive(false);

        GameObject cameraObject = New("Main Camera", null);
        cameraObject.AddComponent<Camera>().orthographicSize = 1;
        // CameraFade shows and hides these by index, so the order is fixed: 0 is the menu, 1 the
        // level, 2 the menu buttons.
        cameraObject.AddComponent<CameraFade>().objects = new[] { menu, level, menuButtons };
        New("Canvas", cameraObject).AddComponent<CanvasScaler>();
        New("GameMode", null).AddComponent<GameMode>();
        New("TouchEventManager", null).AddComponent<TouchEventManager>();

        GameObject gridObject = New("Grid", level);
        // With 10-unit blocks, cell (x, y) sits at (-35 + 10x, -115 + 10y). The 8 columns span x
        // from -35 to 35 and the 4 lines span y from -115 to -85.
        gridObject.transform.position = new Vector3(-35, -115, 0);
        GridManager grid = scene.grid = gridObject.AddComponent<GridManager>();
        grid.Column = 8;
        grid.Line = 4;
        grid.blockSizeX = 10;
        grid.blockSizeY = 10;
        // The inventory band runs from (-40, -160) to this corner (40, -120), just under the
        // grid's bottom row.
        grid.bottomRightLimitation = new Vector2(40, -120);
        grid.bottomInventoryLimitation = new Vector2(-40, -160);
        LevelMap map = New("LevelMap", null).AddComponent<LevelMap>();
        map.grid = grid;
        GameObject inventory = New("Inventory", level);
        inventory.AddComponent<AudioSource>();
        FloorCreator floor = gridObject.AddComponent<FloorCreator>();
        floor.inventoryBackGround = inventory.AddComponent<SpriteRenderer>();

        GameObject nop = New("NopNop", null);
        NopNop nopNop = nop.AddComponent<NopNop>();
        nopNop.audioPango = nop.AddComponent<AudioSource>();
        nopNop.nopnopSound = new AudioClip { name = "nop nop" };

        GameObject character = Sprite("Pango", level);
        PangoEnter pango = scene.pango = character.AddComponent<PangoEnter>();
        ResolvePath path = character.AddComponent<ResolvePath>();
        path.audioPango = character.AddComponent<AudioSource>();
        path.objectifSound = new AudioClip { name = "goal reached" };
        path.map = map;
        path.grid = grid;
        PangoSuccess success = character.AddComponent<PangoSuccess>();

        Swipe swipe = menu.AddComponent<Swipe>();
        WorldManager worlds = scene.worldManager = New("WorldManager", menu).AddComponent<WorldManager>();
        swipe.worldManager = worlds;
        // PangoSuccess needs the WorldManager to unlock the next level when the goal is reached.
        success.worldManager = worlds;
        scene.decoration = Sprite("Decoration", menu);
        scene.decoration.AddComponent<ObjectRotation>().Zaxis = 2;
        GameObject button = New("ProfileButton", menuButtons);
        scene.profileName = New("Text", button).AddComponent<Text>();

        GameObject world = New("World", prefabs);
        New("Levels", world).transform.localScale = new Vector3(.1f, .1f, 1);
        GameObject levelButton = New("LevelButton", prefabs);
        levelButton.AddComponent<LevelInfo>();
        // LevelInfo launches a level only when the release point falls inside this collider.
        levelButton.AddComponent<BoxCollider2D>().size = new Vector2(60, 60);
        GameObject block = Sprite("Block", prefabs);
        block.AddComponent<PuzzlePieceProperty>();
        GameObject background = Sprite("Background", prefabs);
        // The numbers -3.5 and -1.5 are minus half of 7 and 3, one less than the grid's 8 columns
        // and 4 lines.
        background.AddComponent<PrefabPositionReference>().offsetCenter = new Vector3(-3.5f, -1.5f, 0);
        Piece("Bar2", 2, prefabs);
        Piece("Bar3", 3, prefabs);
        SpriteSheetDB db = ScriptableObject.CreateInstance<SpriteSheetDB>();
        // The ten blank wall sprites form the sheet named "Walls", which each world below names as
        // its spriteSheetName.
        db.spriteSheets.Add(new SpriteSheetPB { name = "Walls", mySprite = Enumerable.Range(0, 10).Select(i => Blank("wall" + i)).ToArray() });
        Resources.Register("SpriteSheetDB", db);

        GameObject open = Sprite("Open", prefabs);
        GameObject locked = Sprite("Locked", prefabs);
        // Each string is a world name followed by its level names. "Garden 1 2" gives the world
        // Garden with levels 1 and 2, and "Cave 1" gives Cave with level 1.
        worlds.worldInfos = new[] { "Garden 1 2", "Cave 1" }.Select(names => names.Split(' ')).Select(names => new WorldManager.WorldInfos
        {
            worldName = names[0],
            levelsInfos = names.Skip(1).Select(name => new WorldManager.LevelsInfos { levelName = name }).ToArray(),
            objectOn = open,
            objectOff = locked,
            BackGround = background,
            floor = Blank(names[0] + " floor"),
            floorColor = new Color(.5f, .4f, .3f),
            inventoryColor = new Color(.2f, .2f, .2f),
            spriteSheetName = "Walls",
            colorCorrection = cameraObject.AddComponent<ColorCorrectionCurves>(),
        }).ToArray();
        worlds.worldPrefab = world;
        worlds.levelPrefab = levelButton;
        worlds.swipe = menu;
        worlds.Button = button;
        worlds.ButtonsMenu = menuButtons;
        worlds.ButtonsStory = New("StoryButtons", menuButtons);
        worlds.pango = pango;
        worlds.map = map;
        worlds.grid = grid;
        worlds.blocRef = block;
        worlds.realFloor = floor;
        worlds.inventory = inventory;
        worlds.objectToReach = Sprite("Goal", prefabs);
        // GameMode and LevelMap set their static instance in Start, which Unity runs before a
        // component's first frame. Show reads GameMode.instance, so a frame is played before the
        // scene is handed back.
        Engine.PlayFrame(Frame);
        return scene;
    }

    private static GameObject New(string name, GameObject parent)
    {
        GameObject created = new GameObject(name);
        // A null parent leaves the object at the root. Passing false keeps the local values rather
        // than the world ones.
        created.transform.SetParent(parent?.transform, false);
        return created;
    }

    private static Sprite Blank(string name)
    {
        return new Sprite { name = name };
    }

    private static GameObject Sprite(string name, GameObject parent)
    {
        GameObject created = New(name, parent);
        created.AddComponent<SpriteRenderer>().sprite = Blank(name);
        return created;
    }

    // An inventory piece: a row of cells, its root on the first one.
    private static void Piece(string name, int cells, GameObject prefabs)
    {
        GameObject piece = New(name, prefabs);
        piece.AddComponent<PuzzlePiecePropertyMain>();
        PuzzlePieceDrag drag = piece.AddComponent<PuzzlePieceDrag>();
        drag.drag = new AudioClip { name = "drag" };
        drag.drop = new AudioClip { name = "drop" };
        BoxCollider2D box = piece.AddComponent<BoxCollider2D>();
        // The collider covers the whole row of cells, and the offset centres it on them. For Bar3
        // the size is (3, 1) and the offset is (1, 0), spanning x from -0.5 to 2.5 around cells at
        // 0, 1 and 2.
        box.size = new Vector2(cells, 1);
        box.offset = new Vector2((cells - 1) / 2f, 0);
        for (int i = 0; i < cells; i++)
        {
            GameObject cell = Sprite("Cell", piece);
            cell.transform.localPosition = new Vector3(i, 0, 0);
            cell.AddComponent<PuzzlePieceProperty>();
        }
        // The piece is registered under "Prefab/Blocks/" plus its name, for example
        // "Prefab/Blocks/Bar2".
        Resources.Register("Prefab/Blocks/" + name, piece);
    }

    /// <summary>
    /// The profile button: shows the name and opens that player's worlds.
    /// </summary>
    public void Profile(string name)
    {
        profileName.text = name;
        // Worlds made for an earlier profile are destroyed first, so switching profiles rebuilds
        // the worlds rather than adding a second set.
        if (worldManager.instantiateWorld != null)
        {
            worldManager.DestroyWorlds();
        }
        worldManager.CreateWorlds();
        Engine.PlayFrame(Frame);
    }

    public void Tap(float x, float y)
    {
        // The press and release flags are both set, so a tap is a press and a release within one
        // frame. Drag sets these flags in separate frames.
        Input.SetPointer(new Vector3(x, y, 0), true, true);
        Engine.PlayFrame(Frame);
    }

    public void Drag(float x1, float y1, float x2, float y2)
    {
        Input.SetPointer(new Vector3(x1, y1, 0), true, false);
        Engine.PlayFrame(Frame);
        // The steps go from a tenth of the way to the end point. For drag 0 0 10 0 the pointer
        // moves 1 unit a frame, and the whole drag takes 12 frames.
        for (int i = 1; i <= 10; i++)
        {
            Input.SetPointer(Vector3.Lerp(new Vector3(x1, y1, 0), new Vector3(x2, y2, 0), i / 10f), false, false);
            Engine.PlayFrame(Frame);
        }
        Input.SetPointer(new Vector3(x2, y2, 0), false, true);
        Engine.PlayFrame(Frame);
    }

    /// <summary>
    /// The level's back button.
    /// </summary>
    public void Back()
    {
        // No frame is played here. It needs a level to have been launched, so that
        // pango.currentLevel is set.
        pango.currentLevel.GoBackToMenu();
    }

    public void Wait(float seconds)
    {
        // Seconds are rounded to whole frames: 0.5 gives 30 frames, and anything under half a
        // frame gives none.
        for (int i = 0; i < Math.Round(seconds / Frame); i++)
        {
            Engine.PlayFrame(Frame);
        }
    }

    /// <summary>
    /// What the screen shows, as text; points are where to tap.
    /// </summary>
    public string Show()
    {
        StringBuilder text = new StringBuilder("state " + GameMode.instance.state + "\n");
        // Worlds are listed only once a profile has created them.
        for (int m = 0; worldManager.instantiateWorld != null && m < worldManager.worldInfos.Length; m++)
        {
            text.Append("world " + worldManager.worldInfos[m].worldName + "\n");
            for (int l = 0; l < worldManager.GetNbOfLevelPerWorld(m); l++)
            {
                LevelInfo info = worldManager.GetLevelInfo(m, l);
                text.Append("  level " + info.name + (info.isLocked ? " locked" : " open") + (info.isDone ? " done" : "") + " tap " + Point(info.transform.position) + "\n");
            }
        }
        // Only objects whose parent is the grid itself are listed here. A piece's cells have the
        // piece as their parent, so they appear under their piece instead.
        foreach (PuzzlePieceProperty block in UnityEngine.Object.FindObjectsOfType<PuzzlePieceProperty>().Where(b => b.transform.parent == grid.transform))
        {
            // The turn is the block's z rotation in degrees.
            text.Append("block " + Point(grid.WorldPositionToCoordinate(block.transform.position)) + " " + block.GetComponent<SpriteRenderer>().sprite.name + " turn " + block.transform.rotation.eulerAngles.z.ToString(CultureInfo.InvariantCulture) + "\n");
        }
        foreach (PuzzlePieceDrag piece in UnityEngine.Object.FindObjectsOfType<PuzzlePieceDrag>())
        {
            text.Append("piece " + piece.name + " " + piece.statu + " at " + Point(piece.transform.position));
            // Cells are listed only when the piece's root falls inside the grid. Each cell is a
            // child transform turned into its grid coordinate.
            if (grid.isInGrid(piece.transform.position))
            {
                text.Append(" cells " + string.Join(", ", piece.transform.Cast<Transform>().Select(cell => Point(grid.WorldPositionToCoordinate(cell.position)))));
            }
            text.Append("\n");
        }
        if (grid.objectif != null)
        {
            // The goal is given twice, as its grid cell and as the world point to pass to tap.
            text.Append("goal " + Point(grid.WorldPositionToCoordinate(grid.objectif.transform.position)) + " tap " + Point(grid.objectif.transform.position) + "\n");
        }
        // The grid sits under the hidden-at-start Level object, so the character is reported only
        // while a level is showing.
        if (grid.gameObject.activeInHierarchy)
        {
            text.Append("character " + (pango.asleep ? "asleep" : "awake") + " at " + Point(pango.transform.position) + "\n");
        }
        return text.ToString();
    }

    /// <summary>
    /// Vector3 positions are passed in and lose their z, which is not shown.
    /// </summary>
    private static string Point(Vector2 point)
    {
        // Up to three decimals are printed with trailing zeros dropped, so 3.5 prints as "3.5" and
        // -115 as "-115".
        return string.Format(CultureInfo.InvariantCulture, "{0:0.###} {1:0.###}", point.x, point.y);
    }
}
