/*
 * Builds a race on level 2 after loading the garage, then checks the HUD and the cars it controls:
 * set-up and countdown, weapon buttons, rev meter, minimap, rival pacing, result screen and prize,
 * item-shop rewards, shadows, screenshot sharing and an online room. Race clears the shared static
 * lists of room members, sent messages and purchase requests, and sets the game mode in GV 50. It
 * then lets the caller adjust the loaded data before loading level 2. Private fields and handlers
 * are reached by reflection through F and Click, and Until runs frames one at a time until a
 * condition holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using iGUI;
using Xunit;

// The race HUD (iGUICode_SS0_0) on level 2, as the player builds it after the garage.
public class HudTests
{
	const BindingFlags BF = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	static iGUICode_SS0_0 Race(int nMode, Action before = null)
	{
		Play.Fresh();
		NetCoreWork.g_lis_RoomMemeber.Clear();
		NetCoreWork.g_lis_Sent.Clear();
		welvitra_iap_work.g_lis_Asked.Clear();
		XML_DB.g_b_GameInsideIAP = false;
		XML_DB.g_n_ADBuyItemCur = 0;
		Levels.Register();
		StandIn.LoadLevelNow(1);
		Play.Frames(1);
		XML_DB.g_lis_GV_I[50].nValue = nMode;
		// before runs after the garage has loaded its data but before level 2 reads it, so changes
		// made here shape the race.
		if (before != null) before();
		StandIn.LoadLevelNow(2);
		return GameObject.Find("GUI").GetComponent<iGUICode_SS0_0>();
	}

	static T F<T>(object o, string strName) { return (T)o.GetType().GetField(strName, BF).GetValue(o); }
	static RCKit2 Player(iGUICode_SS0_0 gui) { return F<RCKit2>(gui, "g_scpt_PlayerAI"); }
	/// <summary>
	/// Unity's null test drops empty slots, so the array holds only the cars that were built, with
	/// the player's car first.
	/// </summary>
	static RCKit2[] Cars(iGUICode_SS0_0 gui) { return F<RCKit2[]>(gui, "g_list_scp_Player").Where(c => c).ToArray(); }
	static iGUIElement El(iGUICode_SS0_0 gui, string strName) { return F<iGUIElement>(gui, strName); }
	static string Text(iGUICode_SS0_0 gui, string strName) { return El(gui, strName).label.text; }

	// As the player's click does: the element's _ClickUp/_ClickDown/_Click handler.
	static void Click(iGUICode_SS0_0 gui, string strName)
	{
		// Invokes the first handler found in the order _ClickUp, _ClickDown, _Click; First throws
		// if the element has none of them.
		MethodInfo mi = new[] { "_ClickUp", "_ClickDown", "_Click" }.Select(s => gui.GetType().GetMethod(strName + s, BF)).First(m => m != null);
		mi.Invoke(gui, new object[] { El(gui, strName) });
	}

	static void Until(Func<bool> done, int nMax = 3000)
	{
		// Stops early once done holds and asserts it at the end, so a condition never met within
		// nMax frames fails the test.
		for (int i = 0; i < nMax && !done(); i++) Play.Frames(1);
		Assert.True(done());
	}

	[Fact]
	public void Race_sets_up_the_garage_car_and_the_mode_3_target_then_starts_after_the_countdown()
	{
		iGUICode_SS0_0 gui = Race(3, () =>
		{
			XML_DB.g_lis_GV_I[33].nValue = 1;
			XML_DB.g_lis_GV_I[1].nValue = 9;
			XML_DB.lis_CarData[1].nColor = 7;
			XML_DB.lis_CarData[1].nCS1_Engine = 2;
			XML_DB.lis_CarData[1].nWD_L_Gun = 1;
		});
		Play.Frames(1);

		RCKit2 p = Player(gui);
		Assert.Equal(2, gui.g_nTotalCar);
		Assert.Equal(2, Cars(gui).Length);
		Assert.True(p.g_bPlayerControl);
		Assert.False(Cars(gui)[1].g_bPlayerControl);
		// Car 1, colour 7, gun level 1 and the 9 guns from GV(1) all reach the player's car,
		// together with mode 3.
		Assert.Equal(new object[] { 1, 7, 1, 9, 3 }, new object[] { p.g_n_Car_Sel, p.g_n_CS0_Color, p.g_nWD_L_Gun, (int)p.g_nItem_Gun, p.g_nGameMode });
		Assert.Equal(3, (int)Cars(gui)[1].g_nItem_Gun);     // a computer car starts with a new game's items, not the player's
		Assert.Equal(190f, p.GetComponent<VehicleControl>().gP_f_maxspeed);
		Assert.Same(p.transform, UnityEngine.Object.FindObjectsOfType(typeof(camfollow)).Cast<camfollow>().Single().target);
		Vector3 v3Fwd = gDat_Battle.lis_WayPoint[1].v3Centre - gDat_Battle.lis_WayPoint[0].v3Centre;
		// The player starts facing along the track: the dot product of its forward vector with the
		// direction from waypoint 0 to waypoint 1 exceeds 0.9.
		Assert.True(Vector3.Dot(p.transform.forward, v3Fwd.normalized) > 0.9f);
		Assert.Equal(3000, F<int>(gui, "g_nTg_Dist"));
		Assert.Equal(500, F<int>(gui, "g_nTg_Award"));
		Assert.Equal("Distance", Text(gui, "label17"));
		Assert.Equal("Track : 1", Text(gui, "label62"));
		Assert.Equal("3", Text(gui, "label61"));
		Assert.False(El(gui, "image17").enabled);
		Assert.All(Cars(gui), c => Assert.Equal(0, c.g_nRunStage));

		// 95 frames cover the countdown that starts at 3; after that every car is at run stage 1.
		Play.Frames(95);
		Assert.All(Cars(gui), c => Assert.Equal(1, c.g_nRunStage));
		Assert.True(camfollow.g_b_RunAllow);
		Assert.False(El(gui, "label61").enabled);
		Assert.StartsWith("Distance ", Text(gui, "label17"));
	}

	[Fact]
	public void Weapon_buttons_fire_the_players_weapons_and_use_up_items()
	{
		// Launcher level 3 is set because the air missiles need the launcher.
		iGUICode_SS0_0 gui = Race(2, () => XML_DB.lis_CarData[0].nWD_L_Launcher = 3);
		Play.Frames(100);
		RCKit2 p = Player(gui);
		var buttons = new (string, Func<int>)[] { ("button11", () => p.g_nItem_Gun), ("button12", () => p.g_nItem_Missile),
			("button1", () => p.g_nItem_Missile_AIR), ("button2", () => p.g_nItem_Missile_ZEUS), ("button13", () => p.g_nItem_Mine),
			("button10", () => p.g_nItem_Speed), ("button8", () => p.g_nItem_Shield) };
		var seen = new HashSet<string>();
		foreach (var (strBtn, count) in buttons)
		{
			Click(gui, strBtn);
			// Every item starts at 3, so one press leaves 2, which the button then shows.
			Assert.Equal(2, count());
			Assert.Equal("2", Text(gui, strBtn));
			// Names are cut at the first '(' so that clones match their prefab names, and six
			// frames give each shot time to appear.
			for (int i = 0; i < 6; i++, Play.Frames(1)) seen.UnionWith(StandIn.SceneObjects.Select(go => go.name.Split('(')[0]));
		}
		Assert.Subset(seen, new HashSet<string> { "BulletT2", "Missile_G", "Missile_A", "Missile_Z", "Mine_0" });
		Assert.True(p.g_CarCtrl.boostInput > 1f);
		Assert.Equal(1, F<int>(p, "g_n_ShieldUPStage"));
	}

	[Fact]
	public void Weapon_buttons_do_nothing_before_the_start_and_air_missiles_need_the_launcher()
	{
		iGUICode_SS0_0 gui = Race(2);
		Play.Frames(1);
		RCKit2 p = Player(gui);
		Click(gui, "button11");
		// Before the countdown ends, the gun press uses nothing. With the default launcher, the
		// air and ZEUS missile buttons also leave 3.
		Assert.Equal(3, (int)p.g_nItem_Gun);
		Play.Frames(100);
		Click(gui, "button1");
		Click(gui, "button2");
		Assert.Equal(3, (int)p.g_nItem_Missile_AIR);
		Assert.Equal(3, (int)p.g_nItem_Missile_ZEUS);
	}

	[Fact]
	public void Rev_meter_and_gear_label_follow_the_players_car()
	{
		iGUICode_SS0_0 gui = Race(2);
		Play.Frames(1);
		Assert.Equal("N", Text(gui, "label64"));
		Play.Frames(150);
		VehicleControl vc = Player(gui).g_CarCtrl;
		// Disabling VehicleControl freezes the rpm and gear, so the next frame's HUD can be
		// compared with them.
		vc.enabled = false;
		Play.Frames(1);
		// The rpm is shown rounded up, for example 2345.2 as "2346".
		Assert.Equal(Mathf.CeilToInt(vc.motorRPM).ToString(), Text(gui, "label63"));
		Assert.Equal(vc.currentGear.ToString(), Text(gui, "label64"));
		Assert.Equal(Color.green, El(gui, "label64").labelColor);
		Assert.InRange(El(gui, "image79").rotation, 1f, 180f);

		// Gear -1 shows R in red; with speed 0 the label reads N.
		vc.currentGear = -1;
		Play.Frames(1);
		Assert.Equal("R", Text(gui, "label64"));
		Assert.Equal(Color.red, El(gui, "label64").labelColor);
		vc.speed = 0f;
		Play.Frames(1);
		Assert.Equal("N", Text(gui, "label64"));
	}

	[Fact]
	public void Minimap_markers_follow_the_cars_on_the_track_fitted_into_the_map()
	{
		iGUICode_SS0_0 gui = Race(1);
		// The map is 160 x 100 at (1100, 20), so its centre is (1180, 70). The markers are 10 x
		// 10, so each one is centred at r.x + 5.
		El(gui, "image6").positionAndSize = new Rect(1100f, 20f, 160f, 100f);
		string[] arrMarker = { "image15", "image16", "image17", "image18" };
		foreach (string s in arrMarker) El(gui, s).positionAndSize = new Rect(0f, 0f, 10f, 10f);
		Play.Frames(200);
		Rect r0 = El(gui, "image15").positionAndSize;
		Play.Frames(100);
		Assert.NotEqual(r0.x, El(gui, "image15").positionAndSize.x);
		// Track 0 is a 300 x 200 oval round (0, 0): scale 0.5 fits it into the map's centre, x mirrored.
		for (int i = 0; i < 4; i++)
		{
			Rect r = El(gui, arrMarker[i]).positionAndSize;
			Vector3 v3 = Cars(gui)[i].transform.position;
			// Example: a car at x = 100, z = 40 centres at 1180 - 50 = 1130 and 70 + 20 = 90, so r
			// is about (1125, 85), within 1.5.
			Assert.InRange(r.x + 5f - (1180f - v3.x * 0.5f), -1.5f, 1.5f);
			Assert.InRange(r.y + 5f - (70f + v3.z * 0.5f), -1.5f, 1.5f);
		}
	}

	[Fact]
	public void Rivals_pace_follows_the_players_rank_after_halfway()
	{
		iGUICode_SS0_0 gui = Race(1);
		Play.Frames(100);
		RCKit2 p = Player(gui);
		RCKit2[] rivals = Cars(gui).Skip(1).ToArray();
		// Taking 10000 from each rival's accumulated distance puts the player in front.
		foreach (RCKit2 c in rivals) c.g_Race_fAccDistance -= 10000f;
		// Pacing starts once the player passes the middle waypoint block; with 72 waypoints, that
		// means block 37 or later.
		Until(() => p.g_Race_nLastSetBlock > gDat_Battle.lis_WayPoint.Count / 2);
		Play.Frames(2);
		// Behind the leading player the rivals get a factor of 1.5, while the player's own factor
		// stays at 1.
		Assert.All(rivals, c => Assert.Equal(1.5f, c.g_f_CPU_Car_Speed_T2));
		Assert.Equal(1f, p.g_f_CPU_Car_Speed_T2);
		// Adding 20000 leaves the rivals 10000 ahead of their true distance, so they slow to 0.9.
		foreach (RCKit2 c in rivals) c.g_Race_fAccDistance += 20000f;
		Play.Frames(1);
		Assert.All(rivals, c => Assert.Equal(0.9f, c.g_f_CPU_Car_Speed_T2));
		// then they cruise at 0.9 of the waypoints' 120 (speed = velocity x 3), the player's car, once past them, at its own pace
		Play.Frames(100);
		Until(() => p.GetComponent<Rigidbody>().velocity.magnitude * 3f > 110f
			&& rivals.All(c => Vector3.Dot(p.transform.position - c.transform.position, p.transform.forward) > 10f));
		// Speeds are sampled over 150 frames, and element 75 of each sorted column serves as the
		// median, which ignores brief spikes. For example, 0.9 of 120 is 108, which falls inside
		// 100 to 110.
		float[][] arrSpd = Enumerable.Range(0, 150).Select(k => { Play.Frames(1); return Cars(gui).Select(c => c.GetComponent<Rigidbody>().velocity.magnitude * 3f).ToArray(); }).ToArray();
		float[] arrMedian = Enumerable.Range(0, 4).Select(j => arrSpd.Select(a => a[j]).OrderBy(f => f).ElementAt(75)).ToArray();
		Assert.InRange(arrMedian[0], 115f, 125f);
		Assert.InRange(arrMedian.Skip(1).Max(), 100f, 110f);
	}

	[Fact]
	public void Result_screen_lists_the_race_and_pays_the_prize_once()
	{
		// With PrizeType1 "100_300" for scene 0, the finished race raises money from 5000 to 5300.
		iGUICode_SS0_0 gui = Race(2, () => XML_DB.g_lis_Scene[0].PrizeType1 = "100_300");
		Play.Frames(1);
		Until(() => El(gui, "container2").enabled);
		Assert.Equal(5300, (int)XML_DB.g_lis_GV_I[0].nValue);
		Assert.Equal("1. You", Text(gui, "label39"));
		// The time reads mm:ss with two decimals, and the separator depends on the culture.
		Assert.Matches(@"^00:\d\d[.,]\d\d$", Text(gui, "label45"));
		Assert.True(El(gui, "image67").enabled);
		Assert.Equal(2, Player(gui).g_nRunStage);
		Play.Frames(60);
		// Sixty more frames pay nothing more.
		Assert.Equal(5300, (int)XML_DB.g_lis_GV_I[0].nValue);

		// Reloading XML_DB from its save still gives 5300, so the prize was saved.
		XML_DB.g_bLoad_Done = false;
		new GameObject("XML_DB").AddComponent<XML_DB>();
		Assert.Equal(5300, (int)XML_DB.g_lis_GV_I[0].nValue);

		// the result screen's button17 goes back to the garage, which shows the prize in the money
		Click(gui, "button17");
		Play.Frames(2);
		Assert.Equal(1, Application.loadedLevel);
		Assert.StartsWith("¤5,300", GameObject.Find("GUI").GetComponent<iGUICode_World>().labelMoney.label.text);
	}

	[Fact]
	public void Result_rows_of_cars_still_running_show_no_time()
	{
		iGUICode_SS0_0 gui = Race(1);
		Play.Frames(100);
		Player(gui).g_bRun = false;     // as at the last lap
		Play.Frames(1);
		Assert.Equal("1. You", Text(gui, "label39"));
		Assert.Matches(@"^00:\d\d[.,]\d\d$", Text(gui, "label45"));
		// Cars still racing leave their time cells empty.
		Assert.Equal(new[] { "", "", "" }, new[] { "label46", "label47", "label48" }.Select(s => Text(gui, s)));
	}

	[Fact]
	public void Armour_lost_before_the_target_ends_the_race_without_prize()
	{
		iGUICode_SS0_0 gui = Race(2);
		Play.Frames(100);
		Click(gui, "button17");         // no result screen yet: the race goes on
		Play.Frames(1);
		Assert.Equal(2, Application.loadedLevel);
		Player(gui).g_bRun = false;
		Play.Frames(1);
		Assert.True(El(gui, "container2").enabled);
		// The race ends on the result screen with the money still at 5000.
		Assert.Equal(5000, (int)XML_DB.g_lis_GV_I[0].nValue);
	}

	[Fact]
	public void Item_shop_billing_never_completes_and_an_ad_watched_10_s_adds_the_pack()
	{
		iGUICode_SS0_0 gui = Race(2);
		Play.Frames(1);
		RCKit2 p = Player(gui);
		Click(gui, "button29");
		Assert.True(El(gui, "container7").enabled);
		// Three ad rewards are available at the start.
		Assert.Equal("Ad rewards left:  3", Text(gui, "label59"));

		// With in-game purchase on, image35 asks for its one purchase, and nothing is added while
		// that purchase stays incomplete.
		XML_DB.g_b_GameInsideIAP = true;
		Click(gui, "image35");
		Play.Frames(30);
		Assert.Equal(new[] { "Purchase com.wellador.armoredcar2deluxe.1usditems" }, welvitra_iap_work.g_lis_Asked);
		Assert.Equal(3, (int)p.g_nItem_Speed);

		XML_DB.g_b_GameInsideIAP = false;
		// image38's ad, watched for 10 s, adds 3 mines (3 to 6), saves them in GV(4) and uses one
		// of the three rewards.
		Click(gui, "image38");
		Play.Frames(1);
		welvitra_adv_work.Away(10);
		Play.Frames(1);
		Assert.Equal(6, (int)p.g_nItem_Mine);
		Assert.Equal("6", Text(gui, "button13"));
		Assert.Equal(6, (int)XML_DB.g_lis_GV_I[4].nValue);
		Assert.Equal("Ad rewards left:  2", Text(gui, "label59"));
		Assert.True(El(gui, "container8").enabled);
		Play.Frames(5);
		Assert.Equal(6, (int)p.g_nItem_Mine);
	}

	[Fact]
	public void Item_shop_gives_nothing_for_a_short_ad_or_past_the_limit_and_pays_a_verified_purchase_once()
	{
		iGUICode_SS0_0 gui = Race(2);
		Play.Frames(1);
		RCKit2 p = Player(gui);
		Click(gui, "image35");
		// 9 s away is one short of the 10 s needed.
		Play.Frames(1);
		welvitra_adv_work.Away(9);
		Play.Frames(1);
		Assert.Equal(3, (int)p.g_nItem_Speed);
		Assert.Equal("Ad closed too early, no reward", Text(gui, "label60"));

		// With three rewards already used, the shop refuses, and even a 20 s ad adds nothing.
		XML_DB.g_n_ADBuyItemCur = 3;
		Click(gui, "button29");
		Assert.Equal("No more ad rewards", Text(gui, "label60"));
		Click(gui, "image35");
		Play.Frames(1);
		welvitra_adv_work.Away(20);
		Play.Frames(1);
		Assert.Equal(3, (int)p.g_nItem_Speed);

		// A completed purchase that has passed the server check, and whose verification names the
		// item pack, adds 5 speed items (3 to 8). It also clears g_n_complete, so it pays only
		// once.
		welvitra_iap_work.g_n_complete = welvitra_iap_work.g_n_post_pass = 1;
		welvitra_iap_work.g_str_server_verify = "{sku:com.wellador.armoredcar2deluxe.1usditems}";
		Play.Frames(3);
		Assert.Equal(8, (int)p.g_nItem_Speed);
		Assert.Equal(0, welvitra_iap_work.g_n_complete);
	}

	[Fact]
	public void Shadow_button_toggles_the_lights_shadows_and_saves_the_setting()
	{
		iGUICode_SS0_0 gui = Race(2);
		Play.Frames(1);
		Light lgt = GameObject.Find("Directional Light").GetComponent<Light>();
		Assert.Equal("Shadow On", Text(gui, "button31"));
		// Turning shadows off sets the light to none and saves GV(55) as 0, as the reload shows;
		// turning them on again gives hard shadows.
		Click(gui, "button31");
		Play.Frames(1);
		Assert.Equal("Shadow Off", Text(gui, "button31"));
		Assert.Equal(LightShadows.None, lgt.shadows);
		XML_DB.g_bLoad_Done = false;
		new GameObject("XML_DB").AddComponent<XML_DB>();
		Assert.Equal(0, (int)XML_DB.g_lis_GV_I[55].nValue);
		Click(gui, "button31");
		Play.Frames(1);
		Assert.Equal("Shadow On", Text(gui, "button31"));
		Assert.Equal(LightShadows.Hard, lgt.shadows);
	}

	[Fact]
	public void Result_screenshot_is_previewed_and_shared_once_signed_in()
	{
		iGUICode_SS0_0 gui = Race(2, () => XML_DB.g_lis_Scene[0].PrizeType1 = "100_300");
		Play.Frames(1);
		Until(() => El(gui, "container2").enabled);
		// image27 takes the screenshot within 15 frames, and 30 frames later image33 shows it at
		// full screen width.
		Click(gui, "image27");
		Play.Frames(15);
		Assert.Equal(new[] { "ScreenShot.png" }, StandIn.Screenshots);
		Play.Frames(30);
		Assert.True(El(gui, "image33").enabled);
		Assert.Equal(Screen.width, El(gui, "image33").image.width);

		Assert.Equal("Post picture", Text(gui, "button16"));
		Click(gui, "button16");
		Play.Frames(10);
		Assert.Equal("Login failed", Text(gui, "button16"));	// not signed in: the button is given back
		Assert.False(El(gui, "button16").passive);
		Assert.Equal(0, (int)XML_DB.g_lis_GV_I[23].nValue);
		welvitra_fb_work.Act_LoadUserData();	// as the garage's button140 signs in
		// Once signed in, the post raises GV(23) to 1, and the button ends up disabled with the
		// label Share.
		Click(gui, "button16");
		Play.Frames(1);
		Assert.Equal(1, (int)XML_DB.g_lis_GV_I[23].nValue);
		Play.Frames(25);
		Assert.Equal("Share", Text(gui, "button16"));
		Assert.False(El(gui, "button16").enabled);
	}

	[Fact]
	public void Online_race_places_a_full_room_the_players_entry_first_sends_its_state_and_moves_every_marker()
	{
		iGUICode_SS0_0 gui = Race(15, () =>
		{
			// Seven members in status 2 with IDs 1 to 7, followed by one unused entry.
			for (int n = 1; n <= 7; n++) NetCoreWork.g_lis_RoomMemeber.Add(new NetCoreWork.clsRoomMember { bUse = true, nStatus = 2, nID = n });
			NetCoreWork.g_lis_RoomMemeber.Add(new NetCoreWork.clsRoomMember());      // a free seat
		});
		Play.Frames(1);
		Assert.Equal(7, gui.g_nTotalCar);
		// Member 0 is bound to the player's car and the free seat to no car. Member 1, with ID 2,
		// is a kinematic car named P2 that is not under player control.
		Assert.Same(Player(gui).gameObject, NetCoreWork.g_lis_RoomMemeber[0].g_obj);
		Assert.Null(NetCoreWork.g_lis_RoomMemeber[7].g_obj);
		RCKit2 remote = NetCoreWork.g_lis_RoomMemeber[1].g_obj.GetComponent<RCKit2>();
		Assert.False(remote.g_bPlayerControl);
		Assert.True(remote.GetComponent<Rigidbody>().isKinematic);
		Assert.Equal("P2", remote.g_str_DriverName);

		Play.Frames(100);
		Assert.Equal(1, Player(gui).g_nRunStage);
		// A CarInfo message goes out about once per frame while the race runs.
		Assert.True(NetCoreWork.g_lis_Sent.Count(s => s.StartsWith("CarInfo ")) >= 100);
		Click(gui, "button11");
		// A gun shot is sent as a CarShoot message.
		Assert.Equal("CarShoot 2 0 0 0", NetCoreWork.g_lis_Sent.Last());
		// Moving every remote car's target to (150, 0, 0) must move all seven markers, image15 to
		// image21, within 60 frames.
		foreach (RCKit2 c in Cars(gui).Skip(1)) c.g_Net_v3_Target_Pos = new Vector3(150f, 0f, 0f);
		iGUIElement[] arrMarker = Enumerable.Range(15, 7).Select(n => El(gui, "image" + n)).ToArray();
		Rect[] arrR = arrMarker.Select(m => m.positionAndSize).ToArray();
		Play.Frames(60);
		Assert.All(Enumerable.Range(0, 7), i => Assert.NotEqual(arrR[i], arrMarker[i].positionAndSize));
		Assert.Equal(5000, (int)XML_DB.g_lis_GV_I[0].nValue);
	}
}
