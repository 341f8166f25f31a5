/*
 * Launches missiles from a mount tied to one model ID. The four-argument BodyShow fills a
 * three-entry list of missile prefabs with speed, distance and power from the weapon table. A
 * Fire_Start call sets g_bFire and can set the missile type, and the next Update while the
 * renderer is visible spawns one missile of that type at the muzzle spark. After more than 10 idle
 * frames the mount eases back to a resting yaw.
 */
using UnityEngine;
using System.Collections.Generic;

public class Shoot_Missile : MonoBehaviour {
	bool	g_bFire;
	
	/// <summary>
	/// Values below 10 rest at yaw 0; values of 10 and above rest at yaw 180.
	/// </summary>
	public int	g_n_WeaponOritent;
	public GameObject		gobj_Missile;
	
	GameObject		gobj_Missile_0_0;
	GameObject		gobj_Missile_0_1;
	GameObject		gobj_Missile_1_0;
	GameObject		gobj_Missile_1_1;
	GameObject		gobj_Missile_2_0;
	GameObject		gobj_Missile_2_1;
	public int		g_nModel_ID;
	//0:missile g, 1:missile a, 2:missile z
	
	int				g_nShotaftercount;
	bool			g_b_Sky_Missile;
	int				g_n_MisType;
	int				g_n_DirType;
	bool			g_bReq_Init = true;
	bool			g_b_Shot_Rear;
	bool			g_b_Shot_Sky;
	bool			g_b_Shot_AM;
	int				g_nCarID;
	int				g_nCreateCount;

	public class clsReturnValue{
		public  int nV0;
		public  int nV1;
		public  int nV2;
	}

	public class clsMissilePPT{
		public  int 	     nType;
		public  int 	     nModelID;
		public  GameObject  obj;
		public  int 	     nSpeed;
		public  int 	     nDistance;
		public  int 	     nPower;
	}

	List<clsMissilePPT>		g_lis_MissilePPT;
	// Use this for initialization
	void Start() {
        g_bFire = false;
    }

	//---------------------------------------------------------
    public void Fire_Start(){
    	// Fires whatever the model ID.
    	g_bFire = true;
    }

	//---------------------------------------------------------
    public void Fire_Start(int _Model){
    	if(_Model== g_nModel_ID){
    		g_bFire = true;
    	}
    }

    //---------------------------------------------------------
   	public void Fire_Start(int _Model, int _Type) {
   		if (_Model!= g_nModel_ID) return;
   		// This is the list index Create_Missile uses, so it must be 0, 1 or 2.
   		g_n_MisType = _Type;

		Vector3 v3 = new Vector3(0,0,0);
		if(_Model== g_nModel_ID){
			g_bFire = true;
			
		}
    }

    //---------------------------------------------------------
    public void BodyShow(int _ModelID){
    	if(_ModelID== g_nModel_ID){
    		GetComponent<Renderer>().enabled = true;
    
    	}else{
    		GetComponent<Renderer>().enabled = false;
	    }
    }


	//---------------------------------------------------------
	clsReturnValue GetMissilePPT(int nType1, int nType2){
		// Parses the first three underscore-separated fields of entry (1, nType1, nType2) as
		// speed, distance and power, so 120_300_8 gives 120, 300 and 8; fewer than three fields
		// give zeros.
		clsReturnValue	rl = new clsReturnValue();
		string s = XML_DB.Get_WeaponDetail_Content(1,nType1,nType2);
		string[] words = s.Split('_');
		
		if(words.Length>=3){
			string a;
			a = words[0];
			rl.nV0 = int.Parse(a);
			a = words[1];
			rl.nV1 = int.Parse(a);
			a = words[2];
			rl.nV2 = int.Parse(a);
			return rl;
		}
		
		return rl;
	}

	//---------------------------------------------------------
	int GetDestoryPower(int nType1, int nType2){
		// Returns only the third field of the same entry, or 0 when it has fewer than three
		// fields.
		string s = XML_DB.Get_WeaponDetail_Content(1,nType1,nType2);
		string[] words = s.Split('_');
		
		if(words.Length>=3){
			string a;
			a = words[2];
			return int.Parse(a);
		}
		
		return 0;
	}
	
	//---------------------------------------------------------
    public void BodyShow(int _ModelID, int nMis_0_0, int nMis_0_1, int nMis_1_0){
    	if(_ModelID== g_nModel_ID){
    		// Rebuilding the list discards earlier stats; a non-matching model leaves the list as
    		// it was and only hides the renderer.
    		g_lis_MissilePPT = new List<clsMissilePPT>();
    		for(int i=0; i<3; i++){
    			clsMissilePPT  pl = new clsMissilePPT();
    			g_lis_MissilePPT.Add(pl);
    		}
    		GetComponent<Renderer>().enabled = true;
    		
    		g_lis_MissilePPT[0].nType = 0;
    		g_lis_MissilePPT[0].nModelID = nMis_0_0;
    		g_lis_MissilePPT[1].nType = 0;
    		g_lis_MissilePPT[1].nModelID = nMis_0_1;
    		// Entries 0 and 1 are looked up under type 0 and entry 2 under type 1, each with its
    		// own model ID.
    		g_lis_MissilePPT[2].nType = 1;
    		g_lis_MissilePPT[2].nModelID = nMis_1_0;

			g_lis_MissilePPT[0].obj = Resources.Load("PreFabWeap/Missile_G", typeof(GameObject)) as GameObject;
			g_lis_MissilePPT[1].obj = Resources.Load("PreFabWeap/Missile_A", typeof(GameObject)) as GameObject;
			g_lis_MissilePPT[2].obj = Resources.Load("PreFabWeap/Missile_Z", typeof(GameObject)) as GameObject;
			for(int i=0; i<g_lis_MissilePPT.Count; i++){
				clsReturnValue rl = GetMissilePPT(g_lis_MissilePPT[i].nType, g_lis_MissilePPT[i].nModelID);
				g_lis_MissilePPT[i].nSpeed = rl.nV0;
				g_lis_MissilePPT[i].nDistance = rl.nV1;
				g_lis_MissilePPT[i].nPower = rl.nV2;
				
			}
    	}else{
    		GetComponent<Renderer>().enabled = false;
	    }
    }

	void InitG(){
		// Fields 1 to 3 of entry (0, 0, model) turn the rear, sky and AM flags on when they equal
		// "1"; nothing here turns them off.
		string s = XML_DB.Get_WeaponDetail_Content(0,0,g_nModel_ID);
		
		string sa;
		string[] words = s.Split('_');
		if(words.Length >= 4){
			sa = words[0];
			if(sa=="1"){
			}
			sa = words[1];
			if(sa=="1"){
				g_b_Shot_Rear = true;
			}
			sa = words[2];
			if(sa=="1"){
				g_b_Shot_Sky = true;
			}
			sa = words[3];
			if(sa=="1"){
				g_b_Shot_AM = true;
			}
		}
	}

    // Update is called once per frame
    void Update () {
		// Runs once on the first Update, before the visibility check, so hidden mounts also read
		// their flags.
		if(g_bReq_Init){
			g_bReq_Init = false;
			InitG();
		}
		if(!GetComponent<Renderer>().enabled) return;
		if(!g_bFire){
			g_nShotaftercount++;
			if(g_nShotaftercount>10){
			if(g_n_WeaponOritent < 10){
				Vector3 vr = new Vector3(0,0,0);
				Quaternion q = Quaternion.Euler (vr);
				// A Lerp factor of 0.02 closes 2% of the remaining angle each frame, so the ease
				// depends on frame rate.
				transform.localRotation = Quaternion.Lerp(transform.localRotation, q, 0.02f);
			}else if(g_n_WeaponOritent >= 10){
				Vector3 vr = new Vector3(0,180,0);
				Quaternion q = Quaternion.Euler (vr);
				transform.localRotation = Quaternion.Lerp(transform.localRotation, q, 0.02f);
			}
			}
		}
        if (g_bFire) {
        	g_nShotaftercount=0;
			
			//-------------------Local 方式------------------
			Vector3 v3 = Vector3.zero;
			FlameSpark[] Childrens = gameObject.GetComponentsInChildren<FlameSpark>(false);
			foreach(FlameSpark objChild in Childrens){
				// The last active FlameSpark child marks the muzzle; with none, the base is the
				// world origin.
				v3 = objChild.transform.position;
				objChild.ShowSpark();			
			}
			
			Vector3 v31 = v3 + transform.forward * 10;
			
			g_bFire = false;
			Vector3 vRot = transform.eulerAngles;
			Quaternion quat = Quaternion.Euler(vRot);
			Create_Missile(g_n_MisType, v31);
			

		}
	}

	void Create_Missile(int nID, Vector3 vPos){
		GameObject		obj;
		Missile			mis;
		// Needs the four-argument BodyShow to have run and nID to be 0 to 2, otherwise the list
		// lookup fails.
		obj = (Instantiate (g_lis_MissilePPT[nID].obj, vPos, transform.rotation)) as GameObject;
		// Adds a unique suffix, so with g_nCarID at 0 the fourth missile becomes
		// Missile_G(Clone)ID0_C3_.
		obj.name = obj.name + "ID"+g_nCarID.ToString()+"_C"+g_nCreateCount.ToString() + "_";
		g_nCreateCount ++;
		mis = obj.GetComponent<Missile>();
		mis.g_n_MisType = g_n_MisType;
		mis.g_b_Sky_Missile = g_b_Sky_Missile;
		mis.g_nSpeed = g_lis_MissilePPT[nID].nSpeed;
		mis.g_nDistance = g_lis_MissilePPT[nID].nDistance;
		mis.g_nDestoryPower = g_lis_MissilePPT[nID].nPower;
		
		if((bool)obj){
			if((int)XML_DB.g_lis_GV_I[(int)GE_GLOBAL_VAL.SOUND_OZE].nValue == 0){
				obj.GetComponent<AudioSource>().Stop();
			}
			// The launch speed comes from the table entry, so a speed of 0 gives the missile no
			// initial velocity.
			obj.GetComponent<Rigidbody>().velocity = obj.transform.forward * mis.g_nSpeed;
		}
	}
}
