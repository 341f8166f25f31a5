using UnityEngine;

public class cam_world : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Turns 20 degrees per second about the world Y axis through the origin.
		transform.RotateAround( Vector3.zero, Vector3.up, 20 * Time.deltaTime );
	}
}
