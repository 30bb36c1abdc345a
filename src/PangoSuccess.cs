using UnityEngine;

/// <summary>
/// When the character reaches the goal, once a level: the goal squashes and sounds, the next level is
/// unlocked and the game goes back to the menu.
/// </summary>
public class PangoSuccess : MonoBehaviour {
    [HideInInspector]
    public GameObject goal;
    public WorldManager worldManager;

    void Update()
    {
        if (goal == null || !goal.GetComponent<Collider2D>().OverlapPoint(transform.position))
        {
            return;
        }
        goal.GetComponent<Objectif>().CallSquash();
        LevelManager level = GetComponent<PangoEnter>().currentLevel;
        worldManager.UnlockLevel(level.idCurrentWorld, level.idCurrentLvl);
        level.GoBackToMenu();
        goal = null;
    }
}
