using UnityEngine;

/// <summary>
/// Something the player touches: TouchEventManager hands it the press and the release while the game
/// is in its state st.
/// </summary>
public abstract class TouchableAndRelease : MonoBehaviour {
    [HideInInspector]
    public GameMode.States st;

    protected virtual void Start()
    {
    }

    /// <summary>
    /// Called when the game enters st.
    /// </summary>
    public virtual void OnStateEnable(GameMode.States previousState)
    {
    }

    public abstract bool OnTouch();

    public abstract bool OnRelease();
}
