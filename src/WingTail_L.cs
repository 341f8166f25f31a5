using UnityEngine;

public class WingTail_L : MonoBehaviour {
	// Use this for initialization
	void Start() {
        
    }

    // Update is called once per frame
    void Update () {
	
	}
	//-----------------------------------------------------
	public void RotX(float fRot){
		// Sets the pitch only, clearing any local y and z rotation.
		Vector3 v3r = Vector3.zero;
		v3r.x = fRot;
		transform.localEulerAngles = v3r;
	}
}
