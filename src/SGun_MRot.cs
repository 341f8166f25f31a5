using UnityEngine;

public class SGun_MRot : MonoBehaviour {
	float zRotation;
	// Use this for initialization
	void Start() {
        
    }

    // Update is called once per frame
    void Update () {
		// Spins only while visible, so a hidden gun keeps its last angle.
		if(!GetComponent<Renderer>().enabled) return;
		// Turns 20 degrees per frame with no time scaling, so the spin rate follows the frame
		// rate.
		zRotation=zRotation-20;
		transform.localEulerAngles = new Vector3(0,0,zRotation);
    }
}
