using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The race on the stand-ins: level 2 as the player builds it, with the HUD's cars (RCKit2 on VehicleControl),
// or the same cars with RCar2 on RCCCarControllerV2 (the player's prefabs "PreFabCar/RCar_<i>").
public class RaceTests
{
	// RCKit2: the HUD creates nCars cars (car 0 the player's, on autopilot) and starts them after its countdown.
	// RCar2: the HUD is off; nCars RCar2 cars go on its grid, set up as its Create_One_Car sets up a car, and start at once.
	static dynamic[] Race(bool bRCar2, int nCars, int nMode = 1)
	{
		Play.Fresh();
		Levels.Register();
		StandIn.LoadLevelNow(2);
		XML_DB.g_lis_GV_I[50].nValue = nMode;
		GameObject gui = GameObject.Find("GUI");
		if (!bRCar2)
		{
			gui.GetComponent<iGUICode_SS0_0>().g_nTotalCar = nCars;
			Play.Frames(1);
			return Array.ConvertAll(UnityEngine.Object.FindObjectsOfType(typeof(RCKit2)), o => (dynamic)o);
		}
		gui.GetComponent<iGUICode_SS0_0>().enabled = false;
		Play.Frames(1);
		List<gDat_Battle.clsWayPoint> wp = gDat_Battle.lis_WayPoint;
		Vector3 f = (wp[1].v3Centre - wp[0].v3Centre).normalized, r = new Vector3(f.z, 0f, -f.x);
		dynamic[] cars = new dynamic[nCars];
		for (int i = 0; i < nCars; i++)
		{
			Vector3 p = wp[0].v3Centre - f * (6f + 8f * (i / 2)) + r * (i % 2 == 0 ? -2.5f : 2.5f);
			int nCar = i % XML_DB.g_lis_Car.Count;
			GameObject go = UnityEngine.Object.Instantiate(Resources.Load("PreFabCar/RCar_" + nCar), p, Quaternion.LookRotation(f)) as GameObject;
			RCar2 c = go.GetComponent<RCar2>();
			XML_DB.clsCarData cd = XML_DB.lis_CarData[nCar];
			c.g_bPlayerControl = c.g_b_PlayerAutoRun = i == 0;
			c.g_nCurID = i;
			c.g_nTotalCar = nCars;
			c.g_nGameMode = nMode;
			c.g_nArmorDefend = c.g_nArmorDefendMax = c.g_nLife;
			c.g_nWD_L_Launcher = cd.nWD_L_Launcher;
			c.g_nItem_Gun = c.g_nItem_Missile = c.g_nItem_Missile_AIR = c.g_nItem_Missile_ZEUS = c.g_nItem_Mine = 3;
			c.g_nItem_Speed = c.g_nItem_Shield = 3;
			c.Update_Inside_Property();
			c.RunStart(1);
			cars[i] = c;
		}
		return cars;
	}

	static int Items(dynamic c)
	{
		return (int)c.g_nItem_Gun + (int)c.g_nItem_Missile + (int)c.g_nItem_Missile_AIR + (int)c.g_nItem_Missile_ZEUS + (int)c.g_nItem_Mine
			+ (int)c.g_nItem_Speed + (int)c.g_nItem_Shield;
	}

	static float Progress(dynamic c) { return c.g_Race_fAccDistance + c.g_Race_fRunLength; }

	// Flat distance to the nearest waypoint centre (they lie 11 apart on track 0).
	static float OffTrack(Vector3 p)
	{
		float f = float.MaxValue;
		foreach (gDat_Battle.clsWayPoint w in gDat_Battle.lis_WayPoint)
			f = Mathf.Min(f, new Vector2(p.x - w.v3Centre.x, p.z - w.v3Centre.z).magnitude);
		return f;
	}

	static List<GameObject> Named(string strStart)
	{
		List<GameObject> lis = new List<GameObject>();
		foreach (GameObject go in StandIn.SceneObjects) if (go.name.StartsWith(strStart)) lis.Add(go);
		return lis;
	}

	static void Until(Func<bool> done, int nMax, float dt = 1f / 30f)
	{
		for (int i = 0; i < nMax && !done(); i++) StandIn.Frame(dt);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void Computer_cars_follow_the_track_use_weapons_and_finish_after_the_race_laps(bool bRCar2)
	{
		dynamic[] cars = Race(bRCar2, 4);
		foreach (dynamic c in cars) c.g_nRace_TotalCircle = 1;
		int nPlayerItems = Items(cars[0]), nCpuItems = Items(cars[1]) + Items(cars[2]) + Items(cars[3]);
		float fOff = 0f, fMid = 0f;
		int nFrame = 0;
		bool bLeaves = false;
		// One lap at 15 frames a second (half the frames; the AI and the triggers work the same).
		Until(() =>
		{
			for (int i = 1; i < 4; i++) fOff = Mathf.Max(fOff, OffTrack(cars[i].transform.position));
			if (++nFrame == 200) fMid = Progress(cars[1]);
			bLeaves |= Named("LeaveFall").Count > 0;
			return !cars[1].g_bRun && !cars[2].g_bRun && !cars[3].g_bRun && cars[0].g_nRunStage == 2;
		}, 1200, 1f / 15f);

		// Round the track, out of its 10-wide lanes at times (no walls here) but never far.
		Assert.InRange(fOff, 0f, 40f);
		Assert.True(bLeaves);		// a car hit the tree beside the start
		float[] aTime = new float[4];
		for (int i = 0; i < 4; i++)
		{
			Assert.False(cars[i].g_bRun);
			Assert.Equal(1, cars[i].g_nCircle);
			Assert.True(Progress(cars[i]) > 780f);          // the track is 793 round
			aTime[i] = cars[i].g_faccRaceTime;
			Assert.InRange(aTime[i], 15f, 80f);
		}
		Assert.InRange(fMid, 100f, Progress(cars[1]) - 300f);
		Assert.Equal(2, cars[0].g_nRunStage);
		if (bRCar2) Assert.Equal(2, cars[1].g_nRunStage);
		// CPU_Run: the computer cars used some of their items; the player's car never fires by itself.
		Assert.True(Items(cars[1]) + Items(cars[2]) + Items(cars[3]) < nCpuItems);
		Assert.Equal(nPlayerItems, Items(cars[0]));

		Play.Frames(30);
		for (int i = 0; i < 4; i++) Assert.Equal(aTime[i], (float)cars[i].g_faccRaceTime);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void A_lap_counts_only_after_sensor_0_and_sensor_68(bool bRCar2)
	{
		dynamic car = Race(bRCar2, 1)[0];
		car.g_b_PlayerAutoRun = false;
		car.RunStart(1);
		car.g_nRace_TotalCircle = 2;
		List<gDat_Battle.clsWayPoint> wp = gDat_Battle.lis_WayPoint;
		Action<int[]> drive = a => { foreach (int n in a) { car.transform.position = wp[n].v3Centre; StandIn.Frame(); } };

		drive(new[] { 70, 71, 0, 1 });          // round past the start (sensor 0 touched on the grid), not past 68
		Assert.Equal(1, car.g_nCircle);
		Assert.Equal(1, car.g_Race_nLastSetBlock);
		drive(new[] { 67, 68, 69, 70, 71, 0 });
		Assert.Equal(2, car.g_nCircle);
		Assert.True(car.g_bRun);
		drive(new[] { 70, 71, 0 });             // 68 stays touched
		Assert.Equal(2, car.g_nCircle);
		Assert.False(car.g_bRun);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void A_car_fallen_facing_backwards_or_stuck_under_speed_is_put_back(bool bRCar2)
	{
		dynamic[] cars = Race(bRCar2, 2);
		dynamic me = cars[0], cpu = cars[1];
		Until(() => cpu.g_Race_nLastSetBlock == 5, 400);
		List<gDat_Battle.clsWayPoint> wp = gDat_Battle.lis_WayPoint;

		// Fallen below y = 0: back on its last waypoint at once.
		int nLast = cpu.g_Race_nLastSetBlock;
		cpu.transform.position = cpu.transform.position + new Vector3(0f, -5f, 0f);
		Play.Frames(1);
		Assert.InRange(cpu.transform.position.y, 0f, 1.5f);
		Assert.InRange((cpu.transform.position - wp[nLast].v3Centre).magnitude, 0f, 3f);

		// The player's car, off autopilot, held turned round: after 5 s back on its waypoint facing the next.
		// A computer car held off the track, square to it, under speed: after 5 s (RCar2 10 s) snapped back onto the spline.
		me.g_b_PlayerAutoRun = false;
		foreach (dynamic c in cars)
		{
			c.g_CarCtrl.enabled = false;
			c.GetComponent<Rigidbody>().velocity = Vector3.zero;
		}
		me.transform.Rotate(new Vector3(0f, 180f, 0f));
		Vector3 v3Side = cpu.transform.right;
		v3Side.y = 0f;
		cpu.transform.position = cpu.transform.position + v3Side.normalized * 8f;
		cpu.transform.Rotate(new Vector3(0f, 90f, 0f));

		Play.Frames(140);
		int n = me.g_Race_nLastSetBlock;
		Vector3 v3Dir = wp[(n + 1) % wp.Count].v3Centre - wp[n].v3Centre;
		Assert.InRange(Vector3.Angle(me.transform.forward, v3Dir), 150f, 180f);
		Assert.InRange(OffTrack(cpu.transform.position), 6f, 20f);
		Play.Frames(30);
		Assert.InRange(Vector3.Angle(me.transform.forward, v3Dir), 0f, 10f);
		Assert.InRange(OffTrack(me.transform.position), 0f, 1f);
		if (bRCar2)
		{
			Assert.InRange(OffTrack(cpu.transform.position), 6f, 20f);
			Play.Frames(110);
			Assert.InRange(OffTrack(cpu.transform.position), 6f, 20f);
			Play.Frames(40);
		}
		Assert.InRange(OffTrack(cpu.transform.position), 0f, 6f);
	}

	// The front sensor sits just ahead of the car's body: a car drafting 6 units behind another is not blocked.
	[Fact]
	public void A_computer_car_close_behind_another_is_not_blocked()
	{
		dynamic[] cars = Race(false, 2);
		dynamic me = cars[0], cpu = cars[1];
		Until(() => cpu.g_Race_nLastSetBlock == 3, 400);
		me.enabled = false;
		me.g_CarCtrl.enabled = false;
		FrontCube front = cpu.GetComponentInChildren<FrontCube>();
		Transform tr = cpu.transform;
		Vector3 p = tr.position, p0 = p;
		for (int i = 0; i < 90; i++)
		{
			// Carried along at the computer car's pace, 6 units ahead of it when the triggers run.
			me.transform.position = tr.position + tr.forward * 6f + (tr.position - p);
			me.transform.rotation = tr.rotation;
			p = tr.position;
			StandIn.Frame();
			Assert.Equal(0, front.g_n_FrontBlockCount);
		}
		Assert.True(cpu.g_CarCtrl.gC_f_accel >= 0f);
		Assert.True(Vector3.Dot(tr.position - p0, tr.forward) > 30f);
	}

	// RCar2's (the HUD's RCKit2 cars fire through the weapon buttons, HudTests)
	[Fact]
	public void Car_Touch_Ctrl_fires_gun_missiles_and_mines_boosts_and_shields_for_one_item_each()
	{
		dynamic car = Race(true, 1)[0];
		car.g_b_PlayerAutoRun = false;
		Play.Frames(2);
		Transform tr = car.transform;
		Vector3 p = tr.position, f = tr.forward;

		// Gun: a bullet for the nearest target within 35 degrees (of the gun's targets: the mines on the road), homing onto it.
		GameObject[] aMine = new GameObject[3];
		float[] aAngle = { 50f, 10f, 0f }, aDist = { 25f, 40f, 70f };
		for (int i = 0; i < 3; i++)
		{
			aMine[i] = UnityEngine.Object.Instantiate(Resources.Load("PreFabWeap/Mine_0"), p + Quaternion.Euler(0f, aAngle[i], 0f) * f * aDist[i], Quaternion.identity) as GameObject;
			gDat_Battle.g_lis_gameobj.Add(aMine[i]);
		}
		car.Car_Touch_Ctrl(2, 0, 0, 0);
		Play.Frames(1);
		Assert.Same(aMine[1], Named("BulletT2")[0].GetComponent<bullet>().g_obj_Target);
		Play.Frames(6);
		Assert.Empty(Named("BulletT2"));
		Assert.InRange((Named("Hit000")[0].transform.position - aMine[1].transform.position).magnitude, 0f, 3f);
		foreach (GameObject go in aMine) UnityEngine.Object.Destroy(go);

		// Missiles: G; A and Z only where the launcher allows them (launcher 0 neither, launcher 2 both).
		Action<int> missile = n => { car.Car_Touch_Ctrl(3, 0, n, 0); Play.Frames(1); };
		missile(0); missile(1); missile(2);
		Assert.Equal(new[] { 1, 0, 0 }, new[] { Named("Missile_G").Count, Named("Missile_A").Count, Named("Missile_Z").Count });
		car.g_nWD_L_Launcher = 2;
		car.Update_Inside_Property();
		missile(1); missile(2);
		Assert.Equal(new[] { 1, 1, 1 }, new[] { Named("Missile_G").Count, Named("Missile_A").Count, Named("Missile_Z").Count });

		// A mine dropped behind; boost for 5 s and the shield for 3 s.
		car.Car_Touch_Ctrl(4, 0, 0, 0);
		car.Car_Touch_Ctrl(5, 0, 0, 0);
		car.Car_Touch_Ctrl(12, 0, 0, 0);
		Renderer shield = tr.Find("ShieldUp").GetComponent<Renderer>();
		Play.Frames(70);
		Assert.Single(Named("Mine_"));
		Assert.InRange(Vector3.Dot(Named("Mine_")[0].transform.position - tr.position, tr.forward), -6f, -4f);
		Assert.True(shield.enabled);
		Play.Frames(25);
		Assert.False(shield.enabled);
		Play.Frames(50);
		Assert.True(car.g_CarCtrl.boostInput > 1f);
		Play.Frames(10);
		Assert.Equal(1f, (float)car.g_CarCtrl.boostInput);
		Assert.Equal(7 * 3 - 7, Items(car));

		// Nothing without items.
		car.g_nItem_Gun = car.g_nItem_Missile = car.g_nItem_Missile_AIR = car.g_nItem_Missile_ZEUS = car.g_nItem_Mine = 0;
		car.g_nItem_Speed = car.g_nItem_Shield = 0;
		foreach (int[] a in new[] { new[] { 2, 0 }, new[] { 3, 0 }, new[] { 3, 1 }, new[] { 3, 2 }, new[] { 4, 0 }, new[] { 5, 0 }, new[] { 12, 0 } })
			car.Car_Touch_Ctrl(a[0], 0, a[1], 0);
		Play.Frames(6);
		Assert.Equal(new[] { 0, 0, 1 }, new[] { Named("BulletT2").Count, Named("Missile_").Count, Named("Mine_").Count });
		Assert.Equal(1f, (float)car.g_CarCtrl.boostInput);
		Assert.False(shield.enabled);
		Assert.Equal(0, Items(car));
	}

	// Mode 2 (armour): trees, pillars and missiles cost armour, bullets and mines do not; at 0 the car is out.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void Hits_lower_the_armour_as_OnCollisionEnter_reckons_it_and_a_destroyed_car_stops(bool bRCar2)
	{
		dynamic car = Race(bRCar2, 1, 2)[0];
		car.g_b_PlayerAutoRun = false;
		Until(() => car.g_nRunStage == 1, 100);
		Play.Frames(2);
		Transform tr = car.transform;
		Func<string, Vector3, GameObject> hit = (strName, v3) =>
		{
			GameObject go = new GameObject(strName);
			go.transform.position = tr.position + v3;
			go.AddComponent<Collider>();
			return go;
		};
		Func<string, Vector3, GameObject> shot = (strPath, v3) =>
			UnityEngine.Object.Instantiate(Resources.Load(strPath), tr.position + v3, Quaternion.LookRotation(-v3)) as GameObject;

		GameObject.Find("Tree").transform.position = tr.position + tr.forward * 2.5f;		// the level's tree, its leaves falling on a hit
		Play.Frames(1);
		Assert.Equal(400, car.g_nArmorDefend);
		Assert.InRange(Named("LeaveFall")[0].transform.position.y, 2.9f, 3.1f);
		hit("Pillar", tr.forward * -2.5f);
		Play.Frames(1);
		Assert.Equal(300, car.g_nArmorDefend);

		float fYaw = tr.eulerAngles.y;
		shot("PreFabWeap/BulletT2", tr.right * 6f).GetComponent<bullet>().g_nDestoryPower = 5;
		Play.Frames(1);
		Assert.Empty(Named("BulletT2"));
		Assert.InRange(Mathf.Abs(Mathf.DeltaAngle(fYaw, tr.eulerAngles.y)), 0f, 5f);
		Assert.Equal(-0.5f, (float)(bRCar2 ? car.g_CarCtrl.motorInput : car.g_CarCtrl.gC_f_accel));
		shot("PreFabWeap/Mine_0", Vector3.zero).GetComponent<Mine>().g_nDestoryPower = 40;
		Play.Frames(3);
		Assert.Empty(Named("Mine_"));
		Assert.Equal(300, car.g_nArmorDefend);
		Assert.InRange(tr.position.y, -0.01f, 0.01f);        // its push (RCar2: down) goes into the road

		// Missiles: armour less what the power exceeds it by, none while the shield is up.
		Action<int> missile = n =>
		{
			Missile m = shot("PreFabWeap/Missile_G", tr.forward).GetComponent<Missile>();
			m.g_nDistance = 100;
			m.g_nDestoryPower = n;
			Play.Frames(1);
		};
		car.Car_Touch_Ctrl(12, 0, 0, 0);
		missile(900);
		Assert.Equal(300, car.g_nArmorDefend);
		Play.Frames(95);
		missile(200);
		Assert.Equal(300, car.g_nArmorDefend);
		missile(450);
		Assert.Equal(150, car.g_nArmorDefend);
		Assert.True(car.g_bRun);
		missile(700);
		Assert.Equal(0, car.g_nArmorDefend);
		Assert.False(car.g_bRun);
		Play.Frames(1);
		Assert.Equal(2, car.g_nRunStage);
		float fTime = car.g_faccRaceTime;
		Play.Frames(10);
		Assert.Equal(fTime, (float)car.g_faccRaceTime);
	}

	[Theory]
	[InlineData(0, 0, 450f, new[] { 0, 1, 2, 3 })]
	[InlineData(2, 1, 1800f, new[] { 10, 11, 12, 13 })]
	public void The_chase_camera_follows_the_players_car_in_each_view(int nField, int nFog, float fFar, int[] aView)
	{
		Transform car = Race(false, 1)[0].transform;
		XML_DB.g_lis_GV_I[(int)GE_GLOBAL_VAL.CAMARA_FIELD_VIEW].nValue = nField;
		XML_DB.g_lis_GV_I[(int)GE_GLOBAL_VAL.CAMARA_FOGGY].nValue = nFog;
		Play.Frames(95);
		Camera cam = GameObject.Find("Main Camera").GetComponent<Camera>();
		foreach (int v in aView)
		{
			XML_DB.g_lis_GV_I[(int)GE_GLOBAL_VAL.CAMARA_VIEW].nValue = v;
			Play.Frames(20);
			Vector3 d = cam.transform.position - car.position;
			Assert.InRange(d.magnitude, 1f, 20f);
			// Behind the car in views 0, 3, 11 and 12, ahead of it in 1, 2, 10 and 13.
			int nSide = v == 0 || v == 3 || v == 11 || v == 12 ? -1 : 1;
			Assert.Equal(nSide, Math.Sign(Vector3.Dot(d, car.forward)));
		}
		Assert.Equal(fFar, cam.farClipPlane);
		Assert.Equal(nFog == 1, RenderSettings.fog);
		if (nFog == 1) Assert.Equal(new[] { fFar * 0.1f, fFar * 0.8f }, new[] { RenderSettings.fogStartDistance, RenderSettings.fogEndDistance });
	}
}
