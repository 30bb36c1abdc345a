using UnityEngine;

/// <summary>
/// On the menu: one world stands in front at a time. A horizontal drag across the menu shows the next
/// world (leftward) or the one before (rightward).
/// </summary>
public class Swipe : MonoBehaviour {
    [HideInInspector]
    public int nbWorld;
    public WorldManager worldManager;
    public float minDistance = .5f;
    private int currentWorld;
    private float pressX;

    public void Init()
    {
        ShowWorld(0);
    }

    public void SwipeLeft()
    {
        if (currentWorld + 1 < nbWorld)
        {
            ShowWorld(currentWorld + 1);
        }
    }

    void Update()
    {
        if (GameMode.instance.state != GameMode.States.Menu)
        {
            return;
        }
        if (Input.GetMouseButtonDown(0))
        {
            pressX = Input.mousePosition.x;
        }
        if (Input.GetMouseButtonUp(0))
        {
            float distance = Input.mousePosition.x - pressX;
            if (distance < -minDistance)
            {
                SwipeLeft();
            }
            else if (distance > minDistance && currentWorld > 0)
            {
                ShowWorld(currentWorld - 1);
            }
        }
    }

    /// <summary>
    /// Moves the menu so that the world stands in front: the worlds stand 1.8 apart, as CreateWorlds
    /// places them.
    /// </summary>
    private void ShowWorld(int world)
    {
        currentWorld = world;
        transform.localPosition = new Vector3(-1.8f * world, transform.localPosition.y, transform.localPosition.z);
        worldManager.SwitchColorCorrection(world);
    }
}
