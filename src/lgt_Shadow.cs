/*
 * Whenever g_bReqUpdate is set, gives the assigned light hard shadows if
 * XML_DB.g_lis_GV_I[55].nValue is 1, or no shadows otherwise, then clears the flag.
 */
using UnityEngine;

public class lgt_Shadow : MonoBehaviour {

	public Light g_lig_direct;
	public static bool g_bReqUpdate = false;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    
		if(g_bReqUpdate)
		{
			g_bReqUpdate = false;
			Chg_Light_Shadow();
		}
	}
	
	public void Chg_Light_Shadow(){
		
		if((int)XML_DB.g_lis_GV_I[55].nValue ==1)
		{
			g_lig_direct.shadows= LightShadows.Hard;	
		}else
		{
			g_lig_direct.shadows= LightShadows.None;	
		}
		
	}
}
