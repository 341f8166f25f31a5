using UnityEngine;

public class ShieldUp : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Spins about the parent's up axis at 100 degrees per second in world space, so it needs a
		// parent.
		transform.Rotate(transform.parent.up * Time.deltaTime * 100, Space.World);			
	}
}
