/*
 * Branches on XML_DB.g_lis_GV_I[55] for each material during the first Update, and g_init keeps
 * this to a single run.
 */
using UnityEngine;

public class shader_norm : MonoBehaviour {

	bool g_init;
	
	void Start () {
		
		
		
	}
	
	
	void Update () {
		
		if(!g_init)
		{
			g_init = true;
			
			for( int i0 =0; i0 < GetComponent<Renderer>().materials.Length; i0 ++)
			{
				switch ((int)XML_DB.g_lis_GV_I [55].nValue) {
										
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
}
