using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The character: asleep at the start of each level until the goal is tapped; then it walks to the
/// goal when ResolvePath finds a way.
/// </summary>
public class PangoEnter : MonoBehaviour {
    [HideInInspector]
    public LevelManager currentLevel;
    [HideInInspector]
    public bool asleep;

    public void LevelLoad(bool sleep)
    {
        asleep = sleep;
    }

    public void PrintButtons()
    {
        GameMode.instance.ChangeState(GameMode.States.Menu);
    }

    /// <summary>
    /// Sent by the goal. With no way to it, "nop nop" and the character sleeps on; with one, the
    /// inventory is frozen and the character walks.
    /// </summary>
    public void WakeMeUp()
    {
        if (!asleep)
        {
            return;
        }
        ResolvePath resolve = GetComponent<ResolvePath>();
        List<Vector2> path = resolve.FindPath();
        if (path == null)
        {
            NopNop.instance.SayNopNop();
            return;
        }
        asleep = false;
        currentLevel.DisableBlocksScript();
        StartCoroutine(resolve.Walk(path));
    }
}
