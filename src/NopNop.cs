using UnityEngine;

public class NopNop : MonoBehaviour {

	public static NopNop instance;
	public AudioSource audioPango;
	public AudioClip nopnopSound;
	

	// Use this for initialization
	void Start () {
		// The last NopNop to start becomes the shared instance; calls before Start find it null.
		instance = this;
	}

	public void SayNopNop()
	{
		// Play NopNop Sound here
		
		if(audioPango != null)
		{
			// Replaces whatever clip audioPango held, so a sound already playing on it is cut off.
			audioPango.clip = nopnopSound;
			audioPango.Play();	
		}
		else
			Debug.LogError("No Audio Source for NopNop");
	}
    
}
