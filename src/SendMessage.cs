using UnityEngine;

/// <summary>
/// A tap on its object in the gameState state sends toCall to target.
/// </summary>
public class SendMessage : TouchableAndRelease {
    public GameObject target;
    public string toCall;
    public GameMode.States gameState;

    protected override void Start()
    {
        st = gameState;
        base.Start();
    }

    public override bool OnTouch()
    {
        return true;
    }

    public override bool OnRelease()
    {
        target.SendMessage(toCall);
        return true;
    }
}
