using UnityEngine;

/// <summary>
/// The game's state, which decides what takes touches. In the Gravity state the pieces on the grid
/// fall, a row a frame, until none can; then the game is back in Preparation.
/// </summary>
public class GameMode : MonoBehaviour {
    public enum States
    {
        Menu,
        Preparation,
        Gravity,
    }

    public static GameMode instance;
    public States state = States.Menu;

    void Start()
    {
        instance = this;
    }

    /// <summary>
    /// Each touchable that takes touches in the new state hears of it.
    /// </summary>
    public void ChangeState(States newState)
    {
        States previousState = state;
        state = newState;
        foreach (TouchableAndRelease touchable in FindObjectsOfType<TouchableAndRelease>())
        {
            if (touchable.st == state)
            {
                touchable.OnStateEnable(previousState);
            }
        }
    }

    void Update()
    {
        if (state != States.Gravity)
        {
            return;
        }
        bool fell = false;
        foreach (PuzzlePiecePropertyMain piece in FindObjectsOfType<PuzzlePiecePropertyMain>())
        {
            fell |= piece.Fall();
        }
        if (!fell)
        {
            ChangeState(States.Preparation);
        }
    }
}
