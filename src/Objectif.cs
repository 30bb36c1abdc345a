using UnityEngine;
using System.Collections;

public class Objectif : MonoBehaviour {
    
    Vector3 originalScale;
    public AudioSource audioPango;
    public AudioClip objectifSound;

    /// <summary>
    /// The base scale is read at the first call, so a call during a running squash still ends at it.
    /// </summary>
    public void CallSquash()
    {
        if (originalScale == Vector3.zero) originalScale = transform.localScale;
        audioPango.clip = objectifSound;
        audioPango.pitch = 1.0f;
        audioPango.Play();
        StartCoroutine(Squash());
    }

    /// <summary>
    /// Pops out by 2 units, dips 1 unit below the base for 0.08 s each, then returns to the base
    /// scale.
    /// </summary>
    public IEnumerator Squash()
    {
        transform.localScale = originalScale + new Vector3(2, 2, 2);
        yield return new WaitForSeconds(.08f);
        transform.localScale = originalScale + new Vector3(-1, -1, -1);
        yield return new WaitForSeconds(.08f);
        transform.localScale = originalScale;

    }

}
