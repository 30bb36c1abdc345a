using UnityEngine;

/// <summary>
/// A level button of the menu. It shows a copy of objectOff while its level is locked and of objectOn
/// once open; a tap on an open level launches it in its world's LevelManager.
/// </summary>
public class LevelInfo : TouchableAndRelease {
    public GameObject objectOn;
    public GameObject objectOff;
    public GameObject objectToReach;
    public int idCurrentLvl;
    public int idCurrentWorld;
    public int currentLvlNameID;
    public bool isLocked;
    public bool isDone;
    private GameObject look;

    protected override void Start()
    {
        ShowLock();
        base.Start();
    }

    /// <summary>
    /// Back in the menu, the button shows whether its level was unlocked meanwhile.
    /// </summary>
    public override void OnStateEnable(GameMode.States previousState)
    {
        ShowLock();
        base.OnStateEnable(previousState);
    }

    private void ShowLock()
    {
        if (look != null)
        {
            Destroy(look);
        }
        look = Instantiate(isLocked ? objectOff : objectOn, transform);
    }

    public override bool OnTouch()
    {
        return true;
    }

    /// <summary>
    /// Launches the level when released still over the button; its world's LevelManager is on the
    /// button's grandparent.
    /// </summary>
    public override bool OnRelease()
    {
        Vector2 point = Camera.main.ScreenToWorldPoint(TouchEventManager.instance.GetInputPosition(this));
        if (isLocked || !GetComponent<Collider2D>().OverlapPoint(point))
        {
            return false;
        }
        LevelManager levelManager = transform.parent.parent.GetComponent<LevelManager>();
        levelManager.levelPath = "Resources/Levels/" + name + ".xml";
        levelManager.idCurrentLvl = idCurrentLvl;
        levelManager.ObjectToReachSprite = objectToReach;
        levelManager.LaunchNewLevel(true);
        return true;
    }
}
