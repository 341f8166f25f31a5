/*
 * Spins a wheel about X in proportion to how far the root moved since the last frame, and when
 * g_nYTurn is 1 adds fifteen times the parent's yaw change to suggest steering.
 */
using UnityEngine;

public class WheelRot : MonoBehaviour {
	float	fAngle;
	float	g_fLastY;
	public int		g_nYTurn=1;
	
	Vector3			g_v3LastPos;
	// Use this for initialization
	void Start() {
		g_v3LastPos = Vector3.zero;
    }

    // Update is called once per frame
    void Update () {
		// g_v3LastPos starts at zero, so on the first frame the speed is the root's distance from
		// the origin.
		float fSpeed = Vector3.Magnitude(transform.root.position - g_v3LastPos);
		g_v3LastPos = transform.root.position;
	
    	// For example, moving 0.1 units in a 0.02 s frame adds 0.02*500*0.1*10 = 10 degrees.
    	fAngle = (fAngle + Time.deltaTime *500 * fSpeed * 10) % 360.0f;
    	float fRot_x = transform.parent.rotation.eulerAngles.x + fAngle;
    	if(fRot_x>360.0f){
    		fRot_x = fRot_x - 360.0f;
    	}
    	if(fRot_x < -360.0f){
    		fRot_x = fRot_x + 360.0f;
    	}
    	
    	// g_fLastY starts at 0, so on the first frame the yaw change is the parent's whole yaw.
    	float fRot_yAdd = transform.parent.rotation.eulerAngles.y - g_fLastY;
    	
    	transform.rotation = transform.parent.rotation;
		if(g_nYTurn == 1)
    		transform.rotation = Quaternion.Euler(fRot_x,transform.parent.rotation.eulerAngles.y+fRot_yAdd * 15,transform.parent.rotation.eulerAngles.z);
    	else        
			transform.rotation = Quaternion.Euler(fRot_x,transform.parent.rotation.eulerAngles.y,transform.parent.rotation.eulerAngles.z);
		g_fLastY = transform.parent.rotation.eulerAngles.y;
    }
}
