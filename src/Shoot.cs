using UnityEngine;

public class Shoot : MonoBehaviour {
	int g_nRunCount;
	// Use this for initialization
	void Start() {
        
    }

    // Update is called once per frame
    void Update () {
		// Hidden one frame in five: frames 0, 5, 10 and so on.
		if(g_nRunCount%5==0){
			GetComponent<Renderer>().enabled = false;
		}else{
			GetComponent<Renderer>().enabled = true;
		}
		g_nRunCount++;
	}
}
