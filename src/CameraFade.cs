using UnityEngine;
using System.Collections;

/// <summary>
/// On the main camera: fades to black and back around a change of view, and shows or hides the
/// scene's parts by index (objects: the menu, the level, the menu buttons).
/// </summary>
public class CameraFade : MonoBehaviour {
    public GameObject[] objects;
    public float fadeTime = .25f;
    [HideInInspector]
    public float blackness;

    public void ObjActivation(int index)
    {
        objects[index].SetActive(true);
    }

    public void ObjDectivation(int index)
    {
        objects[index].SetActive(false);
    }

    /// <summary>
    /// Fades to black, then calls callBack.
    /// </summary>
    public void Intro(System.Action callBack, int n)
    {
        StartCoroutine(Fade(1, callBack));
    }

    /// <summary>
    /// Fades back from black, then calls callBack.
    /// </summary>
    public void Outro(System.Action callBack)
    {
        StartCoroutine(Fade(0, callBack));
    }

    private IEnumerator Fade(float target, System.Action callBack)
    {
        float start = blackness;
        for (float t = 0; t < fadeTime; t += Time.deltaTime)
        {
            blackness = start + (target - start) * t / fadeTime;
            yield return null;
        }
        blackness = target;
        callBack.Invoke();
    }
}
