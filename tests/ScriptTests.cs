/*
 * Checks what each per-object script visibly does after a set number of frames: which renderer
 * shows, which texture or shader a material ends up with, how transforms turn and move, what gets
 * destroyed and which audio plays. The static helpers load a level, find the placed component and
 * read renderer, texture, UV offset and shader state, reaching private material data by
 * reflection. Every assertion is tied to how many frames have run, at one thirtieth of a second
 * each, as the expected times and angles show.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The small scripts the engine runs on the objects that carry them: effects, graphics quality, sound and camera helpers.
public class ScriptTests
{
	static void Level(int n) { Levels.Register(); StandIn.LoadLevelNow(n); }

	// The first object of the level that carries the script.
	static Component Placed(Type type) { return (Component)UnityEngine.Object.FindObjectsOfType(type)[0]; }

	/// <summary>
	/// A 1x1 texture whose only use is its name, which TexName reads back.
	/// </summary>
	static Texture2D Tex(string strName) { Texture2D t = new Texture2D(1, 1); t.name = strName; return t; }

	static bool Shown(GameObject go) { return go.GetComponent<Renderer>().enabled; }

	/// <summary>
	/// Null when no main texture is set, so tests compare names without a separate null check.
	/// </summary>
	static string TexName(GameObject go) { Texture t = go.GetComponent<Renderer>().material.mainTexture; return t ? t.name : null; }

	static Vector2 Offset(Material m)
	{
		// Reads the material's private offset table by reflection; a property never offset counts
		// as zero, as the strip's material 0 does.
		var dic = (Dictionary<string, Vector2>)typeof(Material).GetField("m_dicOffset", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m);
		Vector2 v;
		return dic.TryGetValue("_MainTex", out v) ? v : Vector2.zero;
	}

	static void Shaders(GameObject go, string strShader)
	{
		// Every material of the renderer must carry the shader; a material without one compares as
		// null, which the theories use for shaders left unset.
		Assert.All(go.GetComponent<Renderer>().materials, m => Assert.Equal(strShader, m.shader ? m.shader.name : null));
	}

	/// <summary>
	/// First scene object whose RCKit2 sits in start slot nSlot; First throws if the cars are not
	/// made yet, hence the frame run after loading a race.
	/// </summary>
	static RCKit2 RaceCar(int nSlot) { return StandIn.SceneObjects.Select(g => g.GetComponent<RCKit2>()).First(k => k != null && k.g_n_Car_StartID == nSlot); }

	[Fact]
	public void Blink_hides_one_frame_in_five_for_the_blink_time_and_Shoot_always()
	{
		Play.Fresh();
		Level(2);
		GameObject go = GameObject.Find("Beacon"), shot = GameObject.Find("Flame");
		blink b = go.GetComponent<blink>();
		string str = "", strShot = "";
		// Hidden on frames 1, 6 and 11, one frame in five while g_bAlways holds; the flame keeps
		// the same pattern.
		for (int i = 0; i < 11; i++) { Play.Frames(1); str += Shown(go) ? "+" : "-"; strShot += Shown(shot) ? "+" : "-"; }
		Assert.Equal("-++++-++++-", str);
		Assert.Equal("-++++-++++-", strShot);
		b.g_bAlways = false;
		// With g_bAlways off, BlinkStart(6, true) restarts the one-in-five pattern, and after
		// eight frames g_bReq has been cleared.
		b.BlinkStart(6, true);
		str = "";
		for (int i = 0; i < 8; i++) { Play.Frames(1); str += Shown(go) ? "+" : "-"; }
		Assert.Equal("-++++-++", str);
		Assert.False(b.g_bReq);
		// VisAllow(false) hides the renderer at once, without running another frame.
		b.VisAllow(false);
		Assert.False(Shown(go));
	}

	[Fact]
	public void Dust_cycles_its_textures_and_shows_only_on_RunStart_1()
	{
		Play.Fresh();
		Level(2);
		Play.Frames(1);		// the HUD makes the cars
		dust d = RaceCar(0).GetComponentInChildren<dust>();
		GameObject go = d.gameObject;
		string str = "";
		// Three textures, one per frame, wrapping back to dust_0 on the fourth; the renderer stays
		// hidden meanwhile.
		for (int i = 0; i < 4; i++) { Play.Frames(1); str += TexName(go) + " "; }
		Assert.Equal("dust_0 dust_1 dust_2 dust_0 ", str);
		Assert.False(Shown(go));
		// RunStart(1) shows the dust, a later RunStart(2) leaves it shown, and RunStart(0) hides
		// it.
		d.RunStart(1);
		Assert.True(Shown(go));
		d.RunStart(2);
		Assert.True(Shown(go));
		d.RunStart(0);
		Assert.False(Shown(go));
	}

	[Theory]
	[InlineData(typeof(RoadSign), 3)]
	[InlineData(typeof(RoadSign5), 5)]
	public void RoadSign_changes_texture_every_10_frames(Type type, int nTex)
	{
		Play.Fresh();
		Level(2);
		Component c = Placed(type);
		GameObject go = c.gameObject;
		// The texture fields are read by name, texture0 up to one below nTex, and must all be set
		// and distinct so Assert.Same can tell them apart.
		object[] a = Enumerable.Range(0, nTex).Select(i => type.GetField("texture" + i).GetValue(c)).ToArray();
		Assert.Equal(nTex, a.Distinct().Count(t => t != null));
		for (int f = 1; f <= 10 * nTex + 10; f++)
		{
			Play.Frames(1);
			// No texture before frame 10, then a new one every ten frames: with three textures,
			// frame 25 gives (25/10 - 1) % 3 = 1, texture1, and frame 40 wraps back to texture0.
			Assert.Same(f < 10 ? null : a[(f / 10 - 1) % nTex], go.GetComponent<Renderer>().material.mainTexture);
		}
	}

	[Fact]
	public void Arrows_load_their_art_by_name_and_scroll_the_chosen_material()
	{
		Play.Fresh();
		Level(2);
		// the level's arrow and strip, and a copy of each turned the other way (the strip's copy scrolls its second material)
		GameObject arr = Placed(typeof(arr_dir)).gameObject, dn = Placed(typeof(ScrollingUVs)).gameObject;
		// Instantiate copies the placed objects, so the flags set below differ only on the copies.
		GameObject arrR = (GameObject)UnityEngine.Object.Instantiate(arr), up = (GameObject)UnityEngine.Object.Instantiate(dn);
		arrR.GetComponent<arr_dir>().g_b_Reverse = true;
		ScrollingUVs s = up.GetComponent<ScrollingUVs>();
		s.bFlipDir = true;
		s.materialIndex = 1;
		// The copy gets two materials so that materialIndex 1 exists.
		up.GetComponent<Renderer>().materials = new[] { new Material(), new Material() };
		Play.Frames(1);
		// Each piece loads its art by name from its flags: g_b_Reverse gives arr_r, and bFlipDir
		// gives arr_up instead of the strip's arr_dn.
		Assert.Equal(new[] { "arr", "arr_r", "arr_up", "arr_dn" }, new[] { arr, arrR, up, dn }.Select(TexName));
		up.GetComponent<Renderer>().enabled = false;
		Play.Frames(2);
		Material[] a = up.GetComponent<Renderer>().materials;
		// One visible and two hidden frames leave the offset at 1/30, so nothing scrolls while the
		// renderer is hidden.
		Assert.Equal(1f / 30f, Offset(a[1]).x, 4);
		up.GetComponent<Renderer>().enabled = true;
		Play.Frames(1);
		// One more visible frame jumps to 4/30, four frames' worth, so the offset follows total
		// time rather than counting visible frames; material 0 never moves.
		Assert.Equal(4f / 30f, Offset(a[1]).x, 4);
		Assert.Equal(0f, Offset(a[0]).x);
	}

	[Fact]
	public void Garage_car_skin_shows_each_car_in_its_colour()
	{
		Play.Fresh();
		Levels.Register();
		StandIn.LoadLevelNow(1);
		Play.Frames(1);
		iGUICode_World gui = GameObject.Find("GUI").GetComponent<iGUICode_World>();
		// Each image143 click moves the garage to the next car, whose ShowCar object carries that
		// car's skin texture.
		Assert.Equal("car_0_0_0", TexName(GameObject.Find("ShowCar_0")));
		gui.image143_Click(null);
		Assert.Equal("car_1_0_1", TexName(GameObject.Find("ShowCar_1")));
		gui.image143_Click(null);
		Assert.Equal("car_2_0_2", TexName(GameObject.Find("ShowCar_2")));
	}

	[Fact]
	public void Time2Del_deletes_after_its_time_and_DestoryNow_at_once()
	{
		Play.Fresh();
		GameObject go = new GameObject("Effect"), now = new GameObject("Now");
		go.AddComponent<Time2Del>().g_fTimeSec2Del = 0.5f;
		now.AddComponent<Time2Del>();
		// 14 frames are 14/30 s, short of 0.5 s, so both objects survive; two frames later, at
		// 16/30 s, the timed one is gone too, and destroyed objects test false.
		Play.Frames(14);
		Assert.True(go && now);
		now.GetComponent<Time2Del>().DestoryNow();
		Play.Frames(2);
		Assert.False(go || now);
	}

	[Fact]
	public void WheelRot_spins_with_distance_and_front_wheels_turn_with_yaw()
	{
		Play.Fresh();
		GameObject car = new GameObject("Car"), front = new GameObject("Wheel_0"), rear = new GameObject("Wheel_2");
		front.transform.SetParent(car.transform);
		rear.transform.SetParent(car.transform);
		front.AddComponent<WheelRot>();
		rear.AddComponent<WheelRot>().g_nYTurn = 0;
		Play.Frames(1);
		car.transform.position = new Vector3(0f, 0f, 1f);
		car.transform.rotation = Quaternion.Euler(0f, 2f, 0f);
		Play.Frames(1);
		// Moving 1 unit in one frame spins each wheel about X by 5000/30, about 166.7 degrees.
		float fX = 5000f / 30f;
		// The front wheel ends at yaw 32, the car's 2 plus 30 more; with g_nYTurn set to 0 the
		// rear wheel follows only the car's 2.
		Assert.True(Quaternion.Angle(front.transform.rotation, Quaternion.Euler(fX, 32f, 0f)) < 0.1f);
		Assert.True(Quaternion.Angle(rear.transform.rotation, Quaternion.Euler(fX, 2f, 0f)) < 0.1f);
	}

	[Fact]
	public void Spinning_parts_turn_at_their_rates()
	{
		Play.Fresh();
		Level(2);
		Play.Frames(1);		// the HUD makes the cars
		RCKit2 kit = RaceCar(0);
		GameObject car = new GameObject("Car"), shield = new GameObject("ShieldUp"), gun = kit.GetComponentInChildren<SGun_MRot>().gameObject;
		car.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
		shield.transform.SetParent(car.transform);
		shield.AddComponent<ShieldUp>();
		Quaternion q0 = shield.transform.rotation;
		Play.Frames(3);
		// Three frames turn the shield 10 degrees about the car's own up axis, which the 90 degree
		// roll makes differ from world up.
		Assert.True(Quaternion.Angle(shield.transform.rotation, Quaternion.AngleAxis(10f, car.transform.up) * q0) < 0.1f);
		gun.GetComponent<Renderer>().enabled = false;
		Play.Frames(2);
		Assert.True(Quaternion.Angle(gun.transform.localRotation, Quaternion.Euler(0f, 0f, -60f)) < 0.1f);
		WingTail_L wingL = kit.GetComponentInChildren<WingTail_L>();
		WingTail_R wingR = kit.GetComponentInChildren<WingTail_R>();
		foreach (Component w in new Component[] { wingL, wingR }) w.transform.localEulerAngles = new Vector3(10f, 20f, 30f);
		// RotX replaces the whole local rotation, so the preset Y 20 and Z 30 are gone and only
		// the given X remains.
		wingL.RotX(25f);
		wingR.RotX(-25f);
		Assert.True(Quaternion.Angle(wingL.transform.localRotation, Quaternion.Euler(25f, 0f, 0f)) < 0.1f);
		Assert.True(Quaternion.Angle(wingR.transform.localRotation, Quaternion.Euler(-25f, 0f, 0f)) < 0.1f);
	}

	[Fact]
	public void FollowObj_follows_its_target_and_the_garage_camera_circles_the_origin()
	{
		Play.Fresh();
		Levels.Register();
		StandIn.LoadLevelNow(1);
		GameObject target = new GameObject("Car"), smoke = new GameObject("Smoke"), idle = new GameObject("Idle");
		smoke.AddComponent<followObj>().follow_GObj = target;
		idle.AddComponent<followObj>();
		target.transform.position = new Vector3(3f, 1f, 2f);
		Play.Frames(30);
		// After 30 frames the follower sits on its target, while one with no target stays at the
		// origin.
		Assert.True(Vector3.Distance(smoke.transform.position, target.transform.position) < 1e-4f);
		Assert.True(Vector3.Distance(idle.transform.position, Vector3.zero) < 1e-4f);
		float fRad = 20f * Mathf.Deg2Rad;
		// The garage camera, 18 units out and 6 up, has reached 20 degrees round the origin after
		// 30 frames: about (-6.16, 6, -16.91).
		Vector3 v3Cam = new Vector3(-18f * (float)Math.Sin(fRad), 6f, -18f * (float)Math.Cos(fRad));
		Assert.True(Vector3.Distance(GameObject.Find("Main Camera").transform.position, v3Cam) < 0.01f);
	}

	[Fact]
	public void Race_car_shows_only_the_equipped_gun_and_launcher()
	{
		Play.Fresh();
		Levels.Register();
		StandIn.LoadLevelNow(2);
		Play.Frames(1);
		RCKit2 kit = RaceCar(0);
		kit.g_nWD_L_Gun = 1;
		kit.g_nWD_L_Launcher = 2;
		kit.Update_Inside_Property();
		// Only parts whose g_nModel_ID equals the equipped gun or launcher number stay shown after
		// Update_Inside_Property.
		Assert.All(kit.GetComponentsInChildren<SGun_Disp>(), d => Assert.Equal(d.g_nModel_ID == 1, Shown(d.gameObject)));
		Assert.All(kit.GetComponentsInChildren<SMis_Disp>(), d => Assert.Equal(d.g_nModel_ID == 2, Shown(d.gameObject)));
		Assert.All(kit.GetComponentsInChildren<Shoot_Missile>(), d => Assert.Equal(d.g_nModel_ID == 2, Shown(d.gameObject)));
	}

	[Theory]
	[InlineData(typeof(shader_car), 2, 12, 1, "Legacy Shaders/Reflective/Diffuse")]
	[InlineData(typeof(Shader_Tree), 2, 12, 1, "Unlit/Transparent Cutout")]
	[InlineData(typeof(shader_shad), 1, 12, 1, null)]
	[InlineData(typeof(shader_norm), 1, 55, 1, null)]
	public void Shader_scripts_set_every_material_by_the_quality_value_once(Type type, int nLevel, int nGV, int nValue, string strShader)
	{
		Play.Fresh();
		Level(nLevel);
		// The quality value is set before the first frames and flipped (1 becomes 2) afterwards.
		// The shaders still match the first value, so it was read once; a null name means no
		// shader was set.
		XML_DB.g_lis_GV_I[nGV].nValue = nValue;
		Play.Frames(2);		// the race's cars are made in the first frame
		XML_DB.g_lis_GV_I[nGV].nValue = 3 - nValue;
		Play.Frames(1);
		Shaders(Placed(type).gameObject, strShader);
	}

	[Theory]
	[InlineData(typeof(shader_shadow), -1, null)]
	[InlineData(typeof(shader_shadow), 0, "Mobile/VertexLit (Only Directional Lights)")]
	[InlineData(typeof(shader_trans), 0, "Transparent/Cutout/VertexLit")]
	[InlineData(typeof(shader_window), 1, "Mobile/VertexLit (Only Directional Lights)")]
	public void Shader_scripts_follow_the_ShaderLevel_saved_with_ES2(Type type, int nLevel, string strShader)
	{
		Play.Fresh();
		// With nLevel -1 nothing is saved, and shader_shadow then leaves its materials without a
		// shader.
		if (nLevel >= 0) ES2.Save<int>(nLevel, "BattleCarHD_RT.DAT?tag=ShaderLevel");
		Level(1);
		Play.Frames(1);
		Shaders(Placed(type).gameObject, strShader);
	}

	[Theory]
	[InlineData(typeof(Opt_Reflect), 3, "Reflective/Specular")]
	[InlineData(typeof(Opt_Tree), 1, "Transparent/VertexLit")]
	[InlineData(typeof(Opt_Tree), 0, null)]
	public void Quality_options_switch_the_shaders(Type type, int nQty, string strShader)
	{
		Play.Fresh();
		Level(2);
		Play.Frames(1);		// the HUD makes the cars
		Component c = Placed(type);
		// ShaderUpdate is found by reflection because the option scripts share no type; Opt_Tree
		// at quality 0 sets no shader.
		type.GetMethod("ShaderUpdate").Invoke(c, new object[] { nQty });
		Shaders(c.gameObject, strShader);
	}

	[Fact]
	public void Objtex_low_quality_puts_the_brakes_texture_on_car_bodies_only()
	{
		Play.Fresh();
		Level(2);
		Play.Frames(1);		// the HUD makes the cars
		objtex t = RaceCar(0).GetComponentInChildren<objtex>();
		GameObject body = t.gameObject;
		body.GetComponent<Renderer>().material.mainTexture = Tex("body");
		t.nType = 1;		// as on furniture
		// With nType 1 no quality swaps the texture; with nType 0 only quality 1 puts Brakes on,
		// while 3 and 2 keep the body texture.
		t.TexUpdate(1);
		Assert.Equal("body", TexName(body));
		t.nType = 0;
		t.TexUpdate(3);
		Assert.Equal("body", TexName(body));
		t.TexUpdate(2);
		Assert.Equal("body", TexName(body));
		t.TexUpdate(1);
		Assert.Equal("Brakes", TexName(body));
	}

	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	public void SndControl_plays_its_child_audio_when_sound_is_on(int nSound)
	{
		Play.Fresh();
		Level(2);
		XML_DB.g_lis_GV_I[(int)GE_GLOBAL_VAL.SOUND_OZE].nValue = nSound;
		Play.Frames(1);
		// The child AudioSource plays only when the SOUND_OZE value is 1.
		Assert.Equal(nSound == 1, Placed(typeof(SndControl)).GetComponentInChildren<AudioSource>().isPlaying);
	}

	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	public void Sound_setting_0_silences_bullets_missiles_mines_and_impacts(int nSound)
	{
		Play.Fresh();
		Levels.Register();
		StandIn.LoadLevelNow(2);
		XML_DB.g_lis_GV_I[(int)GE_GLOBAL_VAL.SOUND_OZE].nValue = nSound;
		Play.Frames(2);		// the HUD makes the cars in its Start, their weapons start a frame later
		RCKit2 player = RaceCar(0), back = RaceCar(2), side = RaceCar(1);
		// These calls, with 3 on the player after the first frame, set off the clones whose sounds
		// the loop below records.
		player.Car_Touch_Ctrl(2, 0, 0, 0);
		back.Car_Touch_Ctrl(4, 0, 0, 0);
		Dictionary<string, bool> dic = new Dictionary<string, bool>();
		for (int i = 0; i < 6; i++)
		{
			Play.Frames(1);
			if (i == 0) player.Car_Touch_Ctrl(3, 0, 0, 0);
			foreach (GameObject g in StandIn.SceneObjects)
			{
				// The kind is the name before "(Clone)"; only the first sighting of each kind is
				// recorded, so a later stop of its sound does not change the result.
				string strKind = g.name.Split('(')[0];
				if (g.name.Contains("(Clone)") && g.GetComponent<AudioSource>() && !dic.ContainsKey(strKind)) dic[strKind] = g.GetComponent<AudioSource>().isPlaying;
				// a car put in the bullet's way makes the impact
				if (i == 0 && strKind == "BulletT2") side.transform.position = g.transform.position + g.transform.forward * 10f;
			}
		}
		foreach (string str in new[] { "BulletT2", "Hit000", "Missile_G", "Mine_0" })
			Assert.True(dic.ContainsKey(str) && dic[str] == (nSound == 1), str);
	}
}
