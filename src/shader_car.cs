/*
 * On the first Update only, sets every material's shader from XML_DB.g_lis_GV_I[12]: 1 gives the
 * legacy reflective diffuse shader, 2 gives Diffuse, and other values keep the current shaders.
 */
using UnityEngine;


public class shader_car : MonoBehaviour {
	
	bool g_init;
	
	void Start () {
		
		
		
	}
	
	
	void Update () {
		
		if(!g_init)
		{
			g_init = true;
			
			for( int i0 =0; i0 < GetComponent<Renderer>().materials.Length; i0 ++)
			{
				switch ((int)XML_DB.g_lis_GV_I [12].nValue) {
					
				case 0:
					break;
				case 1:
					GetComponent<Renderer>().materials [i0].shader = Shader.Find ("Legacy Shaders/Reflective/Diffuse");
					break;
				case 2:
					GetComponent<Renderer>().materials [i0].shader = Shader.Find ("Diffuse");
					break;
				}
			}
		}
	}
}
