/*
 * Drops one mine for each Fire_Start. On the next frame whose run count is a multiple of 5, it
 * spawns the prefab loaded by BodyShow, adds it to gDat_Battle.g_lis_gameobj and gives it the
 * power read from the weapon table.
 */
using UnityEngine;

public class Shoot_Mine : MonoBehaviour {
	int g_nRunCount;
	bool	g_bFire;
	int		g_nStep;
	int		g_DestoryPower;
	
	public	GameObject						gobj_Mine;
	
	// Use this for initialization
	void Start() {
        
    }

	//---------------------------------------------------------
    public void Fire_Start(){
   		g_bFire = true;
   		GetComponent<Renderer>().enabled = false;
   		if(g_nStep == 3){
   			g_nStep = 0;
   		}
    }

	//---------------------------------------------------------
	int GetDestoryPower(int nType){
		string s = XML_DB.Get_WeaponDetail_Content(3,0,nType);
		// The whole table entry must be an integer, otherwise int.Parse throws.
		return int.Parse(s);
	}

    //---------------------------------------------------------
    public void BodyShow(int _ModelID){
    	gobj_Mine = Resources.Load("PreFabWeap/Mine_"+_ModelID, typeof(GameObject)) as GameObject;
    	g_DestoryPower = GetDestoryPower(_ModelID);
    }

    // Update is called once per frame
    void Update () {
    	// The step goes 0 (waiting), 1 (dropped), 2 (count%5 is 4), 3 (done). For example, firing
    	// at count 7 drops a mine at 10, reaches step 2 at 14 and stops at 15 before a second
    	// drop.
    	if(g_nStep == 2){
    		g_nStep = 3;
    		g_bFire = false;
    	}
    	if(g_bFire){
	    	if(g_nRunCount%5 == 0){
	    		g_nStep = 1;
	    		Vector3 v3 = transform.position;
	    		Vector3 vRot = new Vector3(0,0,0);
				Quaternion quat = Quaternion.Euler(vRot);
				GameObject obj = (Instantiate (gobj_Mine, v3, quat)) as GameObject;
				gDat_Battle.g_lis_gameobj.Add(obj);
				Mine mine = obj.GetComponent<Mine>();
				mine.g_nDestoryPower = g_DestoryPower;
				if((int)XML_DB.g_lis_GV_I[(int)GE_GLOBAL_VAL.SOUND_OZE].nValue == 0){
					obj.GetComponent<AudioSource>().Stop();
				}
			}else if(g_nStep==1){
				if(g_nRunCount%5 == 4){
					g_nStep = 2;
				}
			}
		}
		g_nRunCount++;
    }
}
