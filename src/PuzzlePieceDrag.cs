/*
 * Moves one inventory piece through the Estatut states. The piece shrinks and glides into its
 * inventory slot, grows and follows the pointer when touched, and on release either snaps to a
 * grid cell or returns to the inventory. OnTouch and OnRelease change the state, Update animates
 * it each frame, and the statu setter calls PreparreGarbage whenever the piece enters
 * GoingToGabage. Two static flags are shared by all pieces: lockTouch lets one piece be picked up
 * at a time, and lockGarbage blocks touches while a piece heads to the inventory. grid and
 * positions must be set before Start.
 */
using UnityEngine;

public class PuzzlePieceDrag :  TouchableAndRelease {
    public static bool lockTouch = false;

    float t;
    float currentLerpTime;
    float startTime;

    protected static bool lockGarbage = false;

    public bool gravity = false;
    public bool desquashed = false;
    private int nbBlocks;
    [HideInInspector]
    public int nbPiecesInventoryTmp;
    /// <summary>
    /// Set once the slot position is computed, so later returns keep positionInGarbage as it is.
    /// </summary>
    public bool isPositioned = false;


    public enum Estatut
    {
        WaitingInGarbage,
        WaitingPuzzleSpace,
        ClickingFromGarbage,
        ClickingFromPuzzleSpace,
        Draging,
        ReleaseInPuzzleSpace,
        ReleaseInGarbage,
        GoingToGabage,
    }

    float growSpeed = 10;
    float goBackSpeed = .05f;
    float lerpTime = 2f;
    float scale = .8f;
    /// <summary>
    /// Target of the glide into the inventory: x comes from positions and y from the inventory
    /// line.
    /// </summary>
    private Vector3 positionInGarbage = Vector3.zero;
    private Vector3 destinationAngle;
    private Vector3 originalAngle = Vector3.zero;
    private PuzzlePiecePropertyMain meAsPuzzle;
    private Vector3 sizePrefab;
    [HideInInspector]
    public float[] positions = new float[10];
    private Vector3 orginalScale;
    private Vector3 offsetDraging;
    public AudioClip press;
    public AudioClip drag;
    public AudioClip drop;

    //GamePlay Var
    public GridManager grid;
    private Estatut mSt = Estatut.GoingToGabage;
    private Estatut lastmSt = Estatut.GoingToGabage;

    public Estatut statu
    {
        get
        {
            return mSt;
        }
        // Leaving GoingToGabage clears the shared lockGarbage. Entering it, even from itself,
        // reruns PreparreGarbage.
        set
        {
            if (mSt == Estatut.GoingToGabage && value != mSt)
            {
                lockGarbage = false;
            }
            mSt = value;
            if (mSt == Estatut.GoingToGabage)
            {
                PreparreGarbage();
            }
        }
    }

    public override void OnStateEnable(GameMode.States previousState)
    {
        base.OnStateEnable(previousState);
    }

    protected override void Start()
    {
        lockTouch = false;
        // Counts the children of every sibling, this piece included.
        foreach (Transform child in transform.parent)
        {
            nbBlocks += child.childCount;
        }
        startTime = Time.time;
        isPositioned = false;
        st = GameMode.States.Preparation;
        statu = Estatut.GoingToGabage;
        meAsPuzzle = this.GetComponent<PuzzlePiecePropertyMain>();
        originalAngle = transform.rotation.eulerAngles;
        orginalScale = transform.localScale;

        base.Start();
    }

    void Update()
    {
        if (statu == Estatut.GoingToGabage)
        {
            // Shrinks by growSpeed times the frame time each frame (20% at 0.02 s), clamped at
            // scale times the original size.
            transform.localScale -= transform.localScale * growSpeed * Time.deltaTime;
            if (transform.localScale.x < scale * orginalScale.x)
            {
                transform.localScale = orginalScale * scale;
                
            }
            currentLerpTime += Time.deltaTime;
            if (currentLerpTime >= lerpTime)
            {
                currentLerpTime = lerpTime;
            }
            // perc eases from 0 to 1 over lerpTime seconds, for example sin(0.25π) ≈ 0.71 after
            // one of two seconds. The lerp starts from the current position each frame, so the
            // approach speeds up as perc grows.
            float perc = currentLerpTime / lerpTime;
            perc = Mathf.Sin(perc * Mathf.PI * 0.5f);
            
            transform.position = Vector3.Lerp(transform.position, positionInGarbage, perc);

            // Within 0.1 units of the slot the piece settles and leaves the map. If the release
            // set gravity, the game then switches to Gravity once.
            if (Vector3.Distance(transform.position, positionInGarbage) < .1f)
            {
                if (transform.localScale.x <= 7 * orginalScale.x)
                {
                    transform.localScale = orginalScale * scale;
                    statu = Estatut.WaitingInGarbage;
                    meAsPuzzle.RemoveFromMap();
                    currentLerpTime = 0;
                    if (gravity)
                    {
                        GameMode.instance.ChangeState(GameMode.States.Gravity);
                        gravity = false;
                    }

                }
            }
            transform.localRotation = Quaternion.Euler(new Vector3(0, 0, originalAngle.z));
        }
        else if (statu == Estatut.ClickingFromGarbage)
        {
            transform.localScale += transform.localScale * growSpeed * Time.deltaTime;
            if (transform.localScale.x > orginalScale.x)
            {
                transform.localScale = orginalScale;
            }
            // Grows back to full size while creeping toward the pointer at goBackSpeed. The clamp
            // makes the scale reach orginalScale exactly, which starts Draging.
            Vector3 destPos = (Camera.main.ScreenToWorldPoint(MyMousePosition()) + offsetDraging);
            transform.position += (destPos - transform.position).normalized * goBackSpeed * Time.deltaTime;

            if (transform.localScale == orginalScale)
            {
                statu = Estatut.Draging;
            }

            // The lerp factor is 1 at the shrunken size, so the rotation returns to originalAngle
            // as soon as the piece is picked.
            transform.localRotation = Quaternion.Euler(Vector3.Lerp(transform.localRotation.eulerAngles, originalAngle, (scale * orginalScale.x) / (transform.localScale.x)));
        }
        else if (statu == Estatut.Draging)
        {
            Vector3 destPos = Camera.main.ScreenToWorldPoint(MyMousePosition());
            destPos.z = transform.position.z;
            transform.position = destPos + offsetDraging;
            // z is forced to -1 while dragging.
            transform.position = new Vector3(transform.position.x, transform.position.y, -1);
        }
        else if (statu == Estatut.ReleaseInPuzzleSpace)
        {
            // Round-trips through grid coordinates to snap to the cell centre, then waits in the
            // puzzle space.
            Vector2 arrondie = grid.WorldPositionToCoordinate(transform.position);
            transform.position = grid.CoordinateToWorldPosition(arrondie);
            transform.rotation = Quaternion.Euler(originalAngle);
            statu = Estatut.WaitingPuzzleSpace;
        }

    }

    /// <summary>
    /// Every release plays the drop clip on the parent's AudioSource and frees lockTouch.
    /// </summary>
    public override bool OnRelease()
    {
        lockTouch = false;
        transform.parent.GetComponent<AudioSource>().clip = drop;
        transform.parent.GetComponent<AudioSource>().Play();
        if (statu == Estatut.Draging)
        {
            if (grid.isInGrid(transform.position))
            {
                transform.position = new Vector3(transform.position.x, transform.position.y, -1);
                Vector2 arrondie = grid.WorldPositionToCoordinate(transform.position);


                PuzzlePiecePropertyMain.PiecePlacement isPlaced = meAsPuzzle.CheckPosition((int)arrondie.x, (int)arrondie.y);
                // InGame only logs and leaves the state unchanged.
                if (isPlaced == PuzzlePiecePropertyMain.PiecePlacement.InGame)
                {
                    Debug.Log("no possible");
                }
                else if (isPlaced == PuzzlePiecePropertyMain.PiecePlacement.GravityFailed)
                {
                    // GravityFailed snaps x and z to the cell but keeps the dropped y.
                    Vector3 tmp = grid.CoordinateToWorldPosition(arrondie);
                    transform.position = new Vector3(tmp.x, transform.position.y, tmp.z);
                    statu = Estatut.ReleaseInPuzzleSpace;
                    SwitchSortingLayer("Default");
                    GameMode.instance.ChangeState(GameMode.States.Gravity);
                }
                else if (isPlaced == PuzzlePiecePropertyMain.PiecePlacement.Droped)
                {
                    transform.position = grid.CoordinateToWorldPosition(arrondie);
                    statu = Estatut.ReleaseInPuzzleSpace;
                    SwitchSortingLayer("Default");
                    GameMode.instance.ChangeState(GameMode.States.Gravity);
                }
                else
                {
                    // Any other result sends the piece back, and BadPlacement also triggers the
                    // NopNop feedback. These branches switch to Gravity right away.
                    if (isPlaced == PuzzlePiecePropertyMain.PiecePlacement.BadPlacement)
                    {
                        NopNop.instance.SayNopNop();
                    }
                    statu = Estatut.GoingToGabage;
                    GameMode.instance.ChangeState(GameMode.States.Gravity);
                }

            }
            else
            {
                if (grid.isInInventory(transform.position, sizePrefab, transform.childCount))
                {
                    // positionInGarbage is set before statu because the setter's PreparreGarbage
                    // only overwrites it while isPositioned is false. Example: inventory limit y 0
                    // and grid bottom y -100 give y = 50 - 120 = -70.
                    positionInGarbage = transform.position;
                    positionInGarbage.y  = (( grid.bottomInventoryLimitation.y -  grid.bottomRightLimitation.y) / 2 - 120);
                }
                // gravity delays the Gravity state until the piece has reached the inventory.
                statu = Estatut.GoingToGabage;
                gravity = true;
            }
        }
        else
        {
            // A release in any other state, such as while the piece is still growing, also sends
            // it back.
            statu = Estatut.GoingToGabage;
            gravity = true;
        }
        return true;
    }

    public override bool OnTouch()
    {
        if (lockGarbage)
        {
            return false;
        }
        if (lockTouch)
        {
            return false;
        }
        // lockTouch is claimed before the remaining checks.
        lockTouch = true;
        if (statu == Estatut.GoingToGabage || lockGarbage)
        {
            return false;
        }

        // enabled is false after LevelManager.DisableBlocksScript. Picking from either waiting
        // state removes the piece from the map and stores the offset between piece and pointer, so
        // the piece does not jump under the pointer.
        if (enabled)
        {
            
            lastmSt = statu;
            if (statu == Estatut.WaitingInGarbage || statu == Estatut.WaitingPuzzleSpace)
            {
                transform.parent.GetComponent<AudioSource>().clip = drag;
                transform.parent.GetComponent<AudioSource>().Play();
                SwitchSortingLayer("Ground");
                meAsPuzzle.RemoveFromMap();
                statu = Estatut.ClickingFromGarbage;
                Vector3 mouse = MyMousePosition();
                Vector3 dest = Camera.main.ScreenToWorldPoint(mouse);
                offsetDraging = transform.position - dest;

            }
        

            return true;
        }

        return false;
    }

    /// <summary>
    /// sizePrefab, the collider size times 4.6, is passed to grid.isInInventory on release. The
    /// first call adds this piece's child count to grid.nbPiecesInventory and fixes its slot
    /// position; later calls keep both.
    /// </summary>
    private void PreparreGarbage()
    {
        SwitchSortingLayer("Ground");
        lockGarbage = true;
        sizePrefab = this.GetComponent<Collider2D>().bounds.size * 4.6f;
        scale = .70f;
        if (!isPositioned)
        {
            grid.nbPiecesInventory += transform.childCount;
            positionInGarbage = new Vector3(positions[nbPiecesInventoryTmp], (grid.bottomInventoryLimitation.y - grid.bottomRightLimitation.y) / 2 - 120, -1);
            isPositioned = true;
        }
        // Adds a random tilt of up to 20 degrees either way from the start angle.
        destinationAngle = originalAngle + new Vector3(0, 0, Random.Range(-20f, 20f));
    }

    private void SwitchSortingLayer(string st)
    {
        Renderer[] allGameObjects = this.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < allGameObjects.Length; i++)
        {
            allGameObjects[i].sortingLayerName = st;
            if (st == "Default")
            {
                // Every renderer gets order 10, whichever layer is chosen.
                allGameObjects[i].sortingOrder = 10; 
            }
            else
            {
                allGameObjects[i].sortingOrder = 10;
            }
        }
    }


    /// <summary>
    /// The pointer position comes from TouchEventManager for this piece, in the screen space
    /// ScreenToWorldPoint expects.
    /// </summary>
    private Vector3 MyMousePosition()
    {
        return TouchEventManager.instance.GetInputPosition(this);
    }

}
