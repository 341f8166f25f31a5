/*
 * Cycles the renderer's main texture through five textures, one switch every 10 frames in a
 * 50-frame loop; until the tenth frame the material keeps its own texture.
 */
using UnityEngine;

public class RoadSign5 : MonoBehaviour {
	public Texture2D texture0;
	public Texture2D texture1;
	public Texture2D texture2;
	public Texture2D texture3;
	public Texture2D texture4;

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
		}else if(g_nTimeCount==40){
			GetComponent<Renderer>().material.mainTexture = texture3;
		}else if(g_nTimeCount==50){
			GetComponent<Renderer>().material.mainTexture = texture4;
			// Zeroing here makes the next frame count 1, so texture0 reappears ten frames later
			// and the loop repeats.
			g_nTimeCount=0;
		}
	}
}
