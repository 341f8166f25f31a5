/*
 * On the first Update only, sets every material on this renderer to an unlit cutout shader (global
 * value 12 equal to 1) or an unlit transparent shader (2); any other value leaves them unchanged.
 */
using UnityEngine;

public class Shader_Tree : MonoBehaviour {
	bool	g_init;
	// Use this for initialization
	void Start() {
	}

    // Update is called once per frame
	void Update () {
		if(!g_init){
			g_init = true;
			for(int i=0; i<GetComponent<Renderer>().materials.Length; i++){

				switch((int)XML_DB.g_lis_GV_I[12].nValue){
				case 0:
				
					break;
				case 1:
					GetComponent<Renderer>().materials[i].shader = Shader.Find("Unlit/Transparent Cutout");
					break;
				case 2:
					GetComponent<Renderer>().materials[i].shader = Shader.Find("Unlit/Transparent");
					break;
				}
			}
		}
	}
}
