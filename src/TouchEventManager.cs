using UnityEngine;

/// <summary>
/// Reads the pointer each frame: a press goes to the first touchable under it that takes touches in
/// the game's state, and the release goes to that same touchable.
/// </summary>
public class TouchEventManager : MonoBehaviour {
    public static TouchEventManager instance;
    private TouchableAndRelease touched;

    void Start()
    {
        instance = this;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Vector2 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            foreach (TouchableAndRelease touchable in FindObjectsOfType<TouchableAndRelease>())
            {
                if (touchable.enabled && touchable.st == GameMode.instance.state && touchable.GetComponent<Collider2D>().OverlapPoint(point))
                {
                    touched = touchable;
                    touchable.OnTouch();
                    break;
                }
            }
        }
        if (Input.GetMouseButtonUp(0) && touched != null)
        {
            touched.OnRelease();
            touched = null;
        }
    }

    public Vector3 GetInputPosition(TouchableAndRelease touchable)
    {
        return Input.mousePosition;
    }
}
