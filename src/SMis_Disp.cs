using UnityEngine;

public class SMis_Disp : MonoBehaviour {
	public int	g_nModel_ID;
	// Use this for initialization
	void Start() {
        
    }

    // Update is called once per frame
    void Update () {
    }

    //---------------------------------------------------------
    public void BodyShow(int _ModelID){
    	// Shows this part only when the requested model id matches its own.
    	if(_ModelID== g_nModel_ID){
    		GetComponent<Renderer>().enabled = true;
    	}else{
    		GetComponent<Renderer>().enabled = false;
    	}
    }
}
