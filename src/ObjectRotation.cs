using UnityEngine;

public class ObjectRotation : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}

	public float Xaxis;
	public float Yaxis;
	public float Zaxis;
	
	// Update is called once per frame
	void Update () {

		// With no Time.deltaTime, these are degrees per frame, so the spin speed follows the frame
		// rate.
		transform.Rotate(Xaxis, Yaxis, Zaxis);
	}
}
