using UnityEngine;

/// <summary>
/// On a level background: where its centre stands from its position, before LevelManager scales it.
/// </summary>
public class PrefabPositionReference : MonoBehaviour {
    public Vector3 offsetCenter;
}
