using UnityEngine;

public class TreeAI : MonoBehaviour
{
	public GameObject 		g_obj_LeaveFall;

	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
	}

	/*//========處理撞樹倒下的效果=========*/
	void OnCollisionEnter(Collision collision){
    	// Only objects whose name holds "Car" make leaves fall, and only where contact data
    	// exists.
    	if(collision.gameObject.name.Contains("Car")){
    		if(collision.contacts.Length>0){
    			ContactPoint contact = collision.contacts[0];
    			Vector3 pos = contact.point;
    			// The leaf effect spawns 3 units above the first contact point.
    			pos.y += 3;
    			GameObject obj = (Instantiate (g_obj_LeaveFall, pos, Quaternion.identity)) as GameObject;
    		}
    	}	
	}
}
