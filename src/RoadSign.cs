/*
 * Cycles the renderer's main texture through three textures, switching every 10 frames in a
 * 30-frame loop; before frame 10 the material keeps its own texture.
 */
using UnityEngine;

public class RoadSign : MonoBehaviour {
	public Texture2D texture0;
	public Texture2D texture1;
	public Texture2D texture2;
	
	int g_nTimeCount;
	// Use this for initialization
	void Start() {
        
    }

    // Update is called once per frame
    void Update () {
		g_nTimeCount++;
		if(g_nTimeCount==10){
			GetComponent<Renderer>().material.mainTexture = texture0;
		}else if(g_nTimeCount==20){
			GetComponent<Renderer>().material.mainTexture = texture1;
		}else if(g_nTimeCount==30){
			GetComponent<Renderer>().material.mainTexture = texture2;
			// Resetting here makes the next frame count 1, so texture0 returns ten frames later.
			g_nTimeCount=0;
		}
	}
}
