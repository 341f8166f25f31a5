/*
 * Fires one bullet per request from a gun tied to one model ID and one side. BodyShow loads the
 * bullet prefab and reads speed, distance and power from the weapon table for the matching model.
 * A Fire_Start call whose side, and model when given, match sets g_bFire. While the renderer is
 * visible, Update runs Fire_T1 every frame; it consumes the flag, spawns a bullet at the muzzle
 * spark and steers it toward a target picked from gDat_Battle.g_lis_gameobj. Fire_T0 does the same
 * but scans every GameObject in the scene.
 */
using UnityEngine;

public class Shoot_Gun : MonoBehaviour {
	int		  g_nStep;

	/// <summary>
	/// Start clears this, so nothing fires until a Fire_Start call made after Start.
	/// </summary>
	bool	  g_bFire=true;
	public int		  g_nModel_ID;
    int       g_nHitType;
	
	//g_nGunPosSide =0 --> left gun
	//g_nGunPosSide =1 --> right gun
	public int		  g_nGunPosSide;
	int       g_n_DirType;
	
	public GameObject	gobj_Bullet;
	GameObject	gobj_Bullet_0;
	GameObject	gobj_Bullet_1;
	
	bullet		g_blt__AI;
	int			g_DestoryPower_0;
	int			g_DestoryPower_1;
	int			g_nSpeed_0;
	int			g_nDistance_0;
	FlameSpark		g_scp_FlameSpark;
	bool		g_bTargetFound;
	GameObject	gobj_Target;
	
	// Use this for initialization
	void Start() {
		g_bFire = false;
		// Passing false skips inactive children; with several sparks the last one found is kept,
		// and with none the field stays null.
		FlameSpark[] Childrens = gameObject.GetComponentsInChildren<FlameSpark>(false);
		foreach(FlameSpark objChild in Childrens){
			g_scp_FlameSpark = objChild;			
		}
    }
		
	public class clsReturnValue{
		public  int nV0;
		public  int nV1;
		public  int nV2;
	}
	
	/// <summary>
	/// Reads weapon table entry (2, 0, nType), splits it on underscores and parses fields 3, 4 and
	/// 5 into nV0, nV1 and nV2, so a_b_c_40_200_5 gives 40, 200 and 5; fewer than six fields give
	/// zeros, and a non-numeric field makes int.Parse throw.
	/// </summary>
	clsReturnValue GetDestoryPower(int nType){
		clsReturnValue	rl = new clsReturnValue();
		string s = XML_DB.Get_WeaponDetail_Content(2,0,nType);
		string[] words = s.Split('_');
		if(words.Length>=6){
			string a;
			a = words[3];
			rl.nV0 = int.Parse(a);
			a = words[4];
			rl.nV1 = int.Parse(a);
			a = words[5];
			rl.nV2 = int.Parse(a);
			return rl;
		}
		
		return rl;
	}
	
	
    //---------------------------------------------------------
    public void BodyShow(int _ModelID){
    	if(g_nModel_ID == _ModelID){
    		// Only the matching model loads prefabs and stats, and both direction slots get the
    		// same prefab; a non-matching call changes neither the stored values nor the renderer.
    		gobj_Bullet_0 = Resources.Load("PreFabWeap/BulletT2", typeof(GameObject)) as GameObject;
			gobj_Bullet_1 = Resources.Load("PreFabWeap/BulletT2", typeof(GameObject)) as GameObject;
			
			clsReturnValue rl = GetDestoryPower(_ModelID);
			g_nSpeed_0 = rl.nV0;
			g_nDistance_0 = rl.nV1;
			g_DestoryPower_0 = rl.nV2;
    		g_DestoryPower_1 = g_DestoryPower_0;
    	}else{
    	}
    }

    //---------------------------------------------------------
    public void Fire_Start(int _shootSide){
    	if(_shootSide == g_nGunPosSide){
    		g_bFire = true;
    	}
    }

    //---------------------------------------------------------
    public void Fire_Start(int _shootSide, int _Model){
    	if(_Model == g_nModel_ID){
    		if(_shootSide == g_nGunPosSide){
    			g_bFire = true;
    		}
    	}
    }

    //---------------------------------------------------------
    public void Fire_Start(int _shootSide, int _Dir, int _Model){
    	if(_Model == g_nModel_ID){
    		if(_shootSide == g_nGunPosSide){
    			// Only this overload changes the direction type; the others fire with the last
    			// value set, 0 by default.
    			g_n_DirType = _Dir;
    			g_bFire = true;
    		}
    	}
    }

/// <summary>
/// Spawns at the last active FlameSpark child (sparking each one) plus one unit forward, rotated 90
/// degrees about Y, and picks candidates from FindObjectsOfType over the whole scene.
/// </summary>
void Fire_T0(){
	if(!g_bFire) return;
	g_bFire = false;
	g_bTargetFound = false;
	g_nStep = 1;
	bool bInTangk = false;

	
	float	fAngle = 1000;
	float	fDir_Base = 1000;
	float	fDir = 1000;
	float	fDir_Target = 1000;
	
		//-------------------Local 方式------------------
		Vector3 v31 = Vector3.zero;
		FlameSpark[] Childrens = gameObject.GetComponentsInChildren<FlameSpark>(false);
		foreach(FlameSpark objChild in Childrens){
			v31 = objChild.transform.position;
			objChild.ShowSpark();			
		}
		
		Vector3 v3Spawn = v31 + transform.root.forward * 1; 
		Vector3 vRot = new Vector3(0,90,0);
		Quaternion quat = Quaternion.Euler(vRot);

		GameObject objB = null;
		if(g_n_DirType==0){
			objB = (Instantiate (gobj_Bullet_0, v3Spawn, quat)) as GameObject;
		}else{
			objB = (Instantiate (gobj_Bullet_1, v3Spawn, quat)) as GameObject;
		}
		if((int)XML_DB.g_lis_GV_I[(int)GE_GLOBAL_VAL.SOUND_OZE].nValue == 0){
			objB.GetComponent<AudioSource>().Stop();
		}
		bullet blt_AI = objB.GetComponent<bullet>();
		blt_AI.g_v3InitDir = transform.root.forward;
		blt_AI.g_nDestoryPower = g_DestoryPower_0;
		
		objB.GetComponent<Rigidbody> ().velocity = transform.root.forward * 300;
		
		GameObject[] objPlayers = FindObjectsOfType(typeof(GameObject)) as GameObject[]; 
		
		{
			g_bTargetFound = false;
			
			foreach( GameObject plObj in objPlayers ){
				bInTangk = false;
				if(g_n_DirType==0){
					//----坦克砲----
					if(plObj.name.Contains("ccc") || plObj.name.Contains("traps") || plObj.name.Contains("caa") || plObj.name.Contains("Mine") || plObj.name.Contains("Car") ){
						bInTangk = true;
					}
				}else{
					if(plObj.name.Contains("Heli_")){
						bInTangk = true;
					}
					
				}
				if(bInTangk){
					fAngle = Vector3.Angle(transform.root.forward, plObj.transform.position - v3Spawn);
					float fDistance_Way = Vector3.Magnitude(plObj.transform.position - v3Spawn);
						
					fDir_Base = Vector3.Angle(transform.root.forward, plObj.transform.forward);
					if( fAngle<35){
				 		if(fDistance_Way > 0.1f && fDistance_Way < 500){
							if(fDistance_Way<fDir_Target){
								fDir = fAngle*2;
								fDir_Target = fDistance_Way*1.5f;
								g_bTargetFound = true;
								gobj_Target  = plObj;
								if(plObj.name.Contains("caa")){
									g_nHitType = 1;
								}else if(plObj.name.Contains("traps")){
									g_nHitType = 2;
								}
							}
						}
					}
				}
				if(!g_bTargetFound){
					objB.transform.forward = transform.root.forward;
					objB.GetComponent<Rigidbody> ().velocity = transform.root.forward * 300;
				}else{
					if((bool) gobj_Target){
						blt_AI.g_obj_Target = gobj_Target;
						Vector3 v3t2g = gobj_Target.transform.position+new Vector3(0,0.5f,0) - transform.position;
						Vector3 unit  = v3t2g / v3t2g.magnitude;
						
						v3t2g = gobj_Target.transform.position - transform.position;
						unit  = v3t2g / v3t2g.magnitude;
						
						objB.transform.forward = unit;
						objB.GetComponent<Rigidbody> ().velocity = unit * 300;
					}
				}
			}
		}
}

void Fire_T1(){
	if(!g_bFire) return;
	g_bFire = false;
	g_bTargetFound = false;
	g_nStep = 1;
	bool bInTangk = false;

	
	float	fAngle = 1000;
	float	fDir_Base = 1000;
	float	fDir = 1000;
	float	fDir_Target = 1000;
	
		//-------------------指定砲口位置方式------------------
		Vector3 v31 = Vector3.zero;
		if(g_scp_FlameSpark){
			v31 = g_scp_FlameSpark.transform.position;
			g_scp_FlameSpark.ShowSpark();
		}
		
		// The spawn point is 10 units ahead of the muzzle along the root's forward; with no spark
		// the base is the world origin.
		Vector3 v3Spawn = v31 + transform.root.forward * 10; 
		Vector3 vRot = new Vector3(0,0,0);
		Quaternion quat = Quaternion.Euler(vRot);

		GameObject objB = null;
		if(g_n_DirType==0){
			objB = (Instantiate (gobj_Bullet_0, v3Spawn, quat)) as GameObject;
		}else{
			objB = (Instantiate (gobj_Bullet_1, v3Spawn, quat)) as GameObject;
		}
		// Sound setting 0 silences each new bullet's AudioSource.
		if((int)XML_DB.g_lis_GV_I[(int)GE_GLOBAL_VAL.SOUND_OZE].nValue == 0){
			objB.GetComponent<AudioSource>().Stop();
		}
		bullet blt_AI = objB.GetComponent<bullet>();
		blt_AI.g_v3InitDir = transform.root.forward;
		blt_AI.g_nDestoryPower = g_DestoryPower_0;
		
		// By default the bullet flies straight ahead at 300 units per second; the loop below
		// replaces this if a target is picked.
		objB.GetComponent<Rigidbody> ().velocity = transform.root.forward * 300;
		
		{
		for (int i=0; i<gDat_Battle.g_lis_gameobj.Count ; i++) {
			if((bool) gDat_Battle.g_lis_gameobj[i]){
			
					bInTangk = false;
				// Direction type 0 accepts names containing ccc, traps, caa, Mine or Car; any
				// other type accepts only names containing Heli_.
				if(g_n_DirType==0){
					//----坦克砲----
					if(gDat_Battle.g_lis_gameobj[i].name.Contains("ccc") || gDat_Battle.g_lis_gameobj[i].name.Contains("traps") || gDat_Battle.g_lis_gameobj[i].name.Contains("caa") || gDat_Battle.g_lis_gameobj[i].name.Contains("Mine") || gDat_Battle.g_lis_gameobj[i].name.Contains("Car") ){
						bInTangk = true;
					}
				}else{
					if(gDat_Battle.g_lis_gameobj[i].name.Contains("Heli_")){
						bInTangk = true;
					}
					
				}
				if(bInTangk){
					fAngle = Vector3.Angle(transform.root.forward, gDat_Battle.g_lis_gameobj[i].transform.position - v3Spawn);
					float fDistance_Way = Vector3.Magnitude(gDat_Battle.g_lis_gameobj[i].transform.position - v3Spawn);
						
					fDir_Base = Vector3.Angle(transform.root.forward, gDat_Battle.g_lis_gameobj[i].transform.forward);
					
					if( fAngle<35){
				 		if(fDistance_Way > 0.1f && fDistance_Way < 500){
							// A candidate within 35 degrees of forward and 0.1 to 500 units away
							// replaces the current pick only if it is closer than 1.5 times that
							// pick's distance. For example, a pick at 100 sets the limit to 150,
							// so a later one at 120 replaces it and raises the limit to 180.
							if(fDistance_Way<fDir_Target){
								fDir = fAngle*2;
								fDir_Target = fDistance_Way*1.5f;
								g_bTargetFound = true;
								gobj_Target  = gDat_Battle.g_lis_gameobj[i];
								if(gDat_Battle.g_lis_gameobj[i].name.Contains("caa")){
									// Picking any other kind of target leaves g_nHitType at its
									// earlier value.
									g_nHitType = 1;
								}else if(gDat_Battle.g_lis_gameobj[i].name.Contains("traps")){
									g_nHitType = 2;
								}
							}
						}
					}
				}
								
				// This runs for each non-null entry, so once the scan ends the bullet is aimed
				// from the gun's position, not the spawn point, at the final pick at 300 units per
				// second.
				if(!g_bTargetFound){
					objB.transform.forward = transform.root.forward;
					objB.GetComponent<Rigidbody> ().velocity = transform.root.forward * 300;
				}else{
					if((bool) gobj_Target){
						blt_AI.g_obj_Target = gobj_Target;
						Vector3 v3t2g = gobj_Target.transform.position+new Vector3(0,0.5f,0) - transform.position;
						Vector3 unit  = v3t2g / v3t2g.magnitude;
						
						v3t2g = gobj_Target.transform.position - transform.position;
						unit  = v3t2g / v3t2g.magnitude;
						
						objB.transform.forward = unit;
						objB.GetComponent<Rigidbody> ().velocity = unit * 300;
					}
				}
			}
		}
		}
}

    // Update is called once per frame
	void Update () {
		// A hidden gun never fires; Fire_T1 returns at once unless g_bFire was set.
		if(!GetComponent<Renderer>().enabled) return;
		
		Fire_T1();
    }
}
