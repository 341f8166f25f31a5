/*
 * Branches once, on its first Update, on XML_DB.g_lis_GV_I[12], and g_init stops later runs.
 */
using UnityEngine;

public class shader_shad : MonoBehaviour {

	bool g_init;
	
	void Start () {
		
		
		
	}
	
	
	void Update () {
		
		if(!g_init)
		{
			g_init = true;
			
			
			switch ((int)XML_DB.g_lis_GV_I [12].nValue) {
				
			case 3:
				break;
			case 2:
				break;
			case 1:
				break;
			}

		}
	}
}
