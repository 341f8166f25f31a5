/*
 * Destroys its GameObject once the summed frame time passes g_fTimeSec2Del seconds, 3 by default,
 * or immediately when DestoryNow is called.
 */
using UnityEngine;

public class Time2Del : MonoBehaviour {
	float	g_f_Now;
	public float	g_fTimeSec2Del=3.0f;
	// Use this for initialization
	void Start() {
        
    }

    void Update () {
    	g_f_Now = g_f_Now + Time.deltaTime;
    	if(g_f_Now > g_fTimeSec2Del){
    		Destroy(gameObject);
    	}
    }
    
    public void DestoryNow(){
    	Destroy(gameObject);
    } // destroy
}
