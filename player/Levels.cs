// Part of the host program that plays the engine's part: builds each level's objects and the prefabs the game loads by path, as the Unity project's scenes and assets would.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using UnityEngine;
using iGUI;
using SplineUtilities;
using LostPolygon.SwiftShadows;

public static class Levels
{
	public static void Register()
	{
		StandIn.RegisterLevel(0, Build_Welcome);
		StandIn.RegisterLevel(1, Build_Garage);
		StandIn.RegisterLevel(2, Build_Race);
		// Prefabs registered here reflect whatever the weapon and car tables hold at this call.
		// While the weapon table is empty, Models falls back to model 0.
		RegisterPrefabs();
	}

	static void Build_Welcome()
	{
		GameObject go = new GameObject("GUI");
		go.AddComponent<iGUICode_Welcome>();
		go.AddComponent<iGUIRoot>();
	}

	static void Build_Garage()
	{
		Build_XML_DB();
		GameObject go = new GameObject("GUI");
		go.AddComponent<iGUICode_World>();
		go.AddComponent<iGUIRoot>();

		// One show car per entry in g_lis_Car. Its tag is base string 78 followed by the index,
		// which is the same form Show_Car in iGUICode_World searches for, so the two must stay in
		// step.
		for (int i = 0; i < XML_DB.g_lis_Car.Count; i++)
		{
			GameObject car = new GameObject("ShowCar_" + i);
			car.tag = (string)XML_DB.g_lis_BaseValue_S[78].sValue + i;
			car.AddComponent<Renderer>();
			car.AddComponent<carSkin>();
			car.AddComponent<BodyClr>();
		}

		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		// The camera sits 18 behind and 6 above the origin, facing the origin.
		cam.transform.position = new Vector3(0f, 6f, -18f);
		cam.transform.LookAt(Vector3.zero);
		cam.AddComponent<Camera>();
		cam.AddComponent<cam_world>();

		new GameObject("gpic").AddComponent<gpic>();

		// The showroom: one object for each of the scene's material scripts.
		Scenery("Wall").AddComponent<shader_norm>();
		Scenery("Shade").AddComponent<shader_shad>();
		Scenery("Floor").AddComponent<shader_shadow>();
		Scenery("Fence").AddComponent<shader_trans>();
		Scenery("Window").AddComponent<shader_window>();
	}

	static void Build_Race()
	{
		Build_XML_DB();
		// Setting 51 is clamped to the scene table's range. Example: 7 with 5 scenes gives track
		// 4.
		int nTrack = Mathf.Clamp((int)XML_DB.g_lis_GV_I[51].nValue, 0, XML_DB.g_lis_Scene.Count - 1);
		string strFile = XML_DB.g_lis_Scene[nTrack].strWPFile;

		gDat_Battle dat = new GameObject("gDat_Battle").AddComponent<gDat_Battle>();
		dat.g_nSceneID = nTrack;
		dat.g_stWPFileName = strFile;

		// The track: spline WP1 through the waypoint centres, a trigger SB_<i> at each waypoint,
		// a boost pad Sensor_Acc where a waypoint says ACC="1", and a tree right of the start (6 towards edge x2), where the grid's right column drives past.
		GameObject wp1 = new GameObject("WP1");
		wp1.AddComponent<Spline>();
		GameObject tree = Scenery("Tree");
		XmlDocument doc = new XmlDocument();
		// The file is Resources/xml/<strWPFile>.xml under the program's base directory, and Load
		// throws if it is absent.
		doc.Load(Path.Combine(AppContext.BaseDirectory, "Resources", "xml", strFile + ".xml"));
		int n = 0;
		// Waypoints are taken in document order, and n numbers the nodes, triggers and boost pads
		// alike.
		foreach (XmlElement e in doc.GetElementsByTagName("WAYPOINT"))
		{
			// Each WAYPOINT needs x0, y0 and z0. A missing attribute reads as an empty string, and
			// Num then throws.
			Vector3 v3 = new Vector3(Num(e, "x0"), Num(e, "y0"), Num(e, "z0"));
			GameObject node = new GameObject("WP1_Node_" + n);
			node.transform.SetParent(wp1.transform);
			node.transform.position = v3;
			// The waypoint trigger has radius 10. A boost pad at the same centre gets radius 5.
			Sensor("SB_" + n, v3, 10f);
			if (e.GetAttribute("ACC") == "1") Sensor("Sensor_Acc_" + n, v3, 5f);
			// Only the first waypoint places the tree, 60% of the way from its centre toward its
			// x2/y2/z2 edge. Example: centre x 0 and edge x 10 put the tree at x 6.
			if (n == 0) tree.transform.position = Vector3.Lerp(v3, new Vector3(Num(e, "x2"), Num(e, "y2"), Num(e, "z2")), 0.6f);
			n++;
		}

		// LeaveFall is removed by Time2Del 2 seconds after it is spawned.
		tree.AddComponent<Collider>().radius = 2.5f;
		tree.AddComponent<TreeAI>().g_obj_LeaveFall = Effect("LeaveFall", 2f);
		tree.AddComponent<Shader_Tree>();
		tree.AddComponent<Opt_Tree>();
		RoadSign sign = Scenery("RoadSign").AddComponent<RoadSign>();
		sign.texture0 = Tex("sign_0"); sign.texture1 = Tex("sign_1"); sign.texture2 = Tex("sign_2");
		RoadSign5 sign5 = Scenery("RoadSign5").AddComponent<RoadSign5>();
		sign5.texture0 = Tex("sign5_0"); sign5.texture1 = Tex("sign5_1"); sign5.texture2 = Tex("sign5_2"); sign5.texture3 = Tex("sign5_3"); sign5.texture4 = Tex("sign5_4");
		Scenery("Arrow").AddComponent<arr_dir>();
		Scenery("ArrowStrip").AddComponent<ScrollingUVs>();
		Scenery("Beacon").AddComponent<blink>().g_bAlways = true;
		Scenery("Flame").AddComponent<Shoot>();
		GameObject snd = new GameObject("SndControl");
		Part(snd, "Audio", Vector3.zero).AddComponent<AudioSource>().playOnAwake = false;
		snd.AddComponent<SndControl>();

		GameObject go = new GameObject("GUI");
		// The HUD script receives this source as its music, silent until it is played.
		AudioSource bgm = go.AddComponent<AudioSource>();
		bgm.playOnAwake = false;
		go.AddComponent<iGUICode_SS0_0>().bgmMusic = bgm;
		go.AddComponent<iGUIRoot>();
		new GameObject("TouchlessInput").AddComponent<TouchlessInput>();

		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<camfollow>();

		GameObject lgt = new GameObject("Directional Light");
		// The light is pitched 50 degrees down and turned -30, with hard shadows. lgt_Shadow is
		// given this same light.
		lgt.transform.eulerAngles = new Vector3(50f, -30f, 0f);
		Light light = lgt.AddComponent<Light>();
		light.shadows = LightShadows.Hard;
		lgt.AddComponent<lgt_Shadow>().g_lig_direct = light;
	}

	// First in every level with data: its Awake loads the tables (once) and the save.
	// The prefabs that depend on the tables (cars, mines) are registered again once they are loaded.
	static void Build_XML_DB()
	{
		GameObject go = new GameObject("XML_DB");
		// Five sources that do not play on awake, added before the XML_DB component.
		for (int i = 0; i < 5; i++) go.AddComponent<AudioSource>().playOnAwake = false;
		go.AddComponent<XML_DB>();
		RegisterPrefabs();
	}

	static float Num(XmlElement e, string strAttr)
	{
		// Invariant culture makes "1.5" parse the same under any locale setting.
		return float.Parse(e.GetAttribute(strAttr), CultureInfo.InvariantCulture);
	}

	static GameObject Scenery(string strName)
	{
		GameObject go = new GameObject(strName);
		go.AddComponent<Renderer>();
		return go;
	}

	static Texture2D Tex(string strName)
	{
		// A 1x1 texture whose only identifying trait is its name.
		Texture2D t = new Texture2D(1, 1);
		t.name = strName;
		return t;
	}

	static void Sensor(string strName, Vector3 v3, float fRadius)
	{
		GameObject go = new GameObject(strName);
		go.transform.position = v3;
		// A bare trigger sphere at a world position, with no renderer or script.
		Collider col = go.AddComponent<Collider>();
		col.isTrigger = true;
		col.radius = fRadius;
	}

	//////////////////////////////////////////// prefabs ////////////////////////////////////////////
	public static void RegisterPrefabs()
	{
		// The hit effect lives 1 second. Each bullet refers to this one object through
		// gobj_Hit000.
		GameObject hit = Effect("Hit000", 1f);
		hit.AddComponent<AudioSource>();
		GameObject bul = StandIn.CreatePrefab("BulletT2");
		bul.AddComponent<bullet>().gobj_Hit000 = hit;
		bul.AddComponent<Rigidbody>();
		bul.AddComponent<AudioSource>();
		bul.AddComponent<Renderer>();
		// 300 units/s is 10 a frame: radius 3 with a car's 2 catches a straight pass.
		bul.AddComponent<Collider>().radius = 3f;
		StandIn.RegisterPrefab("PreFabWeap/BulletT2", bul);

		// Three missile kinds, each registered as PreFabWeap/Missile_<type>.
		foreach (string strType in new[] { "G", "A", "Z" })
		{
			GameObject mis = StandIn.CreatePrefab("Missile_" + strType);
			mis.AddComponent<Missile>();
			mis.AddComponent<Rigidbody>();
			mis.AddComponent<Collider>().radius = 1f;
			mis.AddComponent<AudioSource>();
			mis.AddComponent<Renderer>();
			StandIn.RegisterPrefab("PreFabWeap/Missile_" + strType, mis);
		}

		// One mine prefab per distinct model id of kind 3, so an empty table yields only Mine_0.
		foreach (int nMine in Models(3))
		{
			GameObject mine = StandIn.CreatePrefab("Mine_" + nMine);
			mine.AddComponent<Mine>();
			mine.AddComponent<Collider>().radius = 1.5f;
			mine.AddComponent<AudioSource>();
			mine.AddComponent<Renderer>();
			StandIn.RegisterPrefab("PreFabWeap/Mine_" + nMine, mine);
		}

		GameObject heli = StandIn.CreatePrefab("Heli_0");
		heli.AddComponent<Renderer>();
		heli.AddComponent<Collider>().radius = 3f;
		StandIn.RegisterPrefab("PreFabWeap/Heli_0", heli);

		// Each car gets two prefabs, Car_<i> and RCar_<i>. Every Car call builds its own effects
		// and parts.
		for (int i = 0; i < XML_DB.g_lis_Car.Count; i++)
		{
			StandIn.RegisterPrefab("PreFabCar/Car_" + i, Car(i, false));
			StandIn.RegisterPrefab("PreFabCar/RCar_" + i, Car(i, true));
		}
	}

	// The model ids of one weapon kind in the weapon table (0 launcher, 2 gun, 3 mine); model 0 if the table is not loaded yet.
	static List<int> Models(int nSelOne)
	{
		List<int> lis = new List<int>();
		// Ids keep their first-seen order, and Contains drops repeats. Example: kind-2 entries
		// with seq 1, 1, 4 give [1, 4].
		foreach (XML_DB.clsWeaponDetail w in XML_DB.g_lis_WeaponDetail)
			if (w.nSelOne == nSelOne && !lis.Contains(w.nSeq)) lis.Add(w.nSeq);
		if (lis.Count == 0) lis.Add(0);
		return lis;
	}

	static GameObject Effect(string strName, float fLife)
	{
		GameObject go = StandIn.CreatePrefab(strName);
		go.AddComponent<Renderer>();
		// Time2Del removes the effect fLife seconds after it appears.
		go.AddComponent<Time2Del>().g_fTimeSec2Del = fLife;
		return go;
	}

	static GameObject Part(GameObject parent, string strName, Vector3 v3Local)
	{
		// Made with CreatePrefab and parented, so the part belongs to the prefab and sits at
		// v3Local in its parent's space.
		GameObject go = StandIn.CreatePrefab(strName);
		go.transform.SetParent(parent.transform);
		go.transform.localPosition = v3Local;
		return go;
	}

	// A race car: collider radius 2 round its centre, weapons placed so that their shots start
	// outside it (bullets and missiles 10 ahead of the muzzle, mines dropped 5 behind).
	// The HUD's cars (Car_<i>) drive with RCKit2 on VehicleControl; RCar_<i> is the same car with RCar2 on RCCCarControllerV2.
	static GameObject Car(int nCar, bool bRCC)
	{
		GameObject car = StandIn.CreatePrefab((bRCC ? "RCar_" : "Car_") + nCar);
		// Exactly one of kit and rcar is non-null. Every later branch on bRCC must pick the same
		// one.
		RCKit2 kit = bRCC ? null : car.AddComponent<RCKit2>();
		RCar2 rcar = bRCC ? car.AddComponent<RCar2>() : null;
		if (bRCC) car.AddComponent<RCCCarControllerV2>(); else car.AddComponent<VehicleControl>();
		car.AddComponent<Rigidbody>().mass = 1500f;
		car.AddComponent<Collider>().radius = 2f;

		// The effects live 1, 2, 3 and 3 seconds. Only the small smoke gets followObj.
		GameObject spark = Effect("Effect_Spark", 1f), smoke = Effect("Effect_Smoke_Small", 2f);
		GameObject big = Effect("Effect_Smoke_Big", 3f), explo = Effect("Effect_Final_Explo", 3f);
		smoke.AddComponent<followObj>();
		if (bRCC)
		{
			rcar.Effect_Spark = spark; rcar.Effect_Smoke_Small = smoke; rcar.Effect_Smoke_Big = big; rcar.Effect_Final_Explo = explo;
		}
		else
		{
			kit.Effect_Spark = spark; kit.Effect_Smoke_Small = smoke; kit.Effect_Smoke_Big = big; kit.Effect_Final_Explo = explo;
		}

		GameObject body = Part(car, "Body", Vector3.zero);
		body.AddComponent<Renderer>();
		body.AddComponent<BodyClr>();
		body.AddComponent<shader_car>();
		body.AddComponent<objtex>();
		body.AddComponent<Opt_Reflect>();
		Part(car, "WingTail_L", new Vector3(-0.8f, 1f, -2f)).AddComponent<WingTail_L>();
		Part(car, "WingTail_R", new Vector3(0.8f, 1f, -2f)).AddComponent<WingTail_R>();
		GameObject goDust = Part(car, "Dust", new Vector3(0f, 0f, -2f));
		goDust.AddComponent<Renderer>();
		dust d = goDust.AddComponent<dust>();
		d.g_Tex0 = Tex("dust_0"); d.g_Tex1 = Tex("dust_1"); d.g_Tex2 = Tex("dust_2");
		Part(car, "SwiftShadow", Vector3.zero).AddComponent<SwiftShadow>();

		// A trigger 2.5 ahead with radius 0.5 covers 2.0 to 3.0 ahead of the centre, just beyond
		// the car's radius-2 collider. FrontCube ignores hits from its own car's root.
		Collider front = Part(car, "FrontCube", new Vector3(0f, 0f, 2.5f)).AddComponent<Collider>();
		front.isTrigger = true;
		front.radius = 0.5f;
		front.gameObject.AddComponent<FrontCube>();

		GameObject shield = Part(car, "ShieldUp", Vector3.zero);
		shield.AddComponent<ShieldUp>();
		shield.AddComponent<Renderer>();

		// For each gun model there are two mounts, side 0 at x -1 and side 1 at x +1, each with
		// its own flash. One display per model carries a rotating barrel child.
		foreach (int nGun in Models(2))
		{
			for (int nSide = 0; nSide < 2; nSide++)
			{
				GameObject gun = Part(car, "Shoot_Gun_" + nGun + "_" + nSide, new Vector3(nSide == 0 ? -1f : 1f, 0.8f, 1.5f));
				Shoot_Gun sg = gun.AddComponent<Shoot_Gun>();
				sg.g_nModel_ID = nGun;
				sg.g_nGunPosSide = nSide;
				gun.AddComponent<Renderer>();
				Spark(gun);
			}
			GameObject disp = Part(car, "SGun_Disp_" + nGun, new Vector3(0f, 0.8f, 1.5f));
			disp.AddComponent<SGun_Disp>().g_nModel_ID = nGun;
			disp.AddComponent<Renderer>();
			GameObject barrel = Part(disp, "SGun_MRot", Vector3.zero);
			barrel.AddComponent<Renderer>();
			barrel.AddComponent<SGun_MRot>();
		}

		// Each launcher model gets a mount with a flash and a display at the same spot, 1.2 above
		// the centre.
		foreach (int nLauncher in Models(0))
		{
			GameObject mis = Part(car, "Shoot_Missile_" + nLauncher, new Vector3(0f, 1.2f, 0f));
			mis.AddComponent<Shoot_Missile>().g_nModel_ID = nLauncher;
			mis.AddComponent<Renderer>();
			Spark(mis);
			GameObject disp = Part(car, "SMis_Disp_" + nLauncher, new Vector3(0f, 1.2f, 0f));
			disp.AddComponent<SMis_Disp>().g_nModel_ID = nLauncher;
			disp.AddComponent<Renderer>();
		}

		// With the dropper 5 behind the centre, a radius-1.5 mine reaches no closer than 3.5,
		// outside the car's radius 2.
		GameObject dropper = Part(car, "Shoot_Mine", new Vector3(0f, 0.3f, -5f));
		dropper.AddComponent<Shoot_Mine>();
		dropper.AddComponent<Renderer>();

		List<Light> lisLight = new List<Light>();
		// Two rear lights, left and right, start disabled. The array goes to whichever controller
		// the car has.
		for (int i = 0; i < 2; i++)
		{
			Light l = Part(car, "RedLight_" + i, new Vector3(i == 0 ? -0.8f : 0.8f, 0.6f, -2f)).AddComponent<Light>();
			l.enabled = false;
			lisLight.Add(l);
		}
		if (bRCC) rcar.RedLightsSpeedUp = lisLight.ToArray(); else kit.RedLightsSpeedUp = lisLight.ToArray();

		for (int i = 0; i < 4; i++)
		{
			// Even i is left (x -1.2) and odd i is right. i below 2 is front (z 1.5) with g_nYTurn
			// 1, and the rest are rear with 0. Example: i = 2 is the left rear wheel.
			GameObject wheel = Part(car, "Wheel_" + i, new Vector3(i % 2 == 0 ? -1.2f : 1.2f, 0.4f, i < 2 ? 1.5f : -1.5f));
			wheel.AddComponent<WheelRot>().g_nYTurn = i < 2 ? 1 : 0;
			wheel.AddComponent<Renderer>();
		}
		return car;
	}

	static void Spark(GameObject parent)
	{
		// The flash sits 1 ahead of its mount, in the mount's local space.
		GameObject spark = Part(parent, "FlameSpark", new Vector3(0f, 0f, 1f));
		spark.AddComponent<FlameSpark>();
		spark.AddComponent<Renderer>();
	}
}

// The user's hands on a machine without touch or tilt: once the race has created the player's car,
// it steers itself (the `drive` command takes over). Placed after the HUD, so it acts in the frame the cars appear.
public class TouchlessInput : MonoBehaviour
{
	void Update()
	{
		// Every frame, this scans all RCKit2 cars until one is under player control. It then
		// disables itself, so the scan stops. RCar2 cars are never checked.
		foreach (RCKit2 k in FindObjectsOfType(typeof(RCKit2)) as RCKit2[])
			if (k.g_bPlayerControl)
			{
				k.g_b_PlayerAutoRun = true;
				enabled = false;
			}
	}
}
