using UnityEngine;

public class SGun_Disp : MonoBehaviour {
	public int	g_nModel_ID;
	// Use this for initialization
	void Start() {
        
    }

    // Update is called once per frame
    void Update () {
    }

    //---------------------------------------------------------
    public void BodyShow(int _ModelID){
    	// Only the part whose model id matches stays visible; every other part is hidden by the
    	// same call.
    	if(g_nModel_ID == _ModelID){
    		GetComponent<Renderer>().enabled = true;
    	}else{
    		GetComponent<Renderer>().enabled = false;
    	}
    }
}
