/*
 * Drives the garage level through its GUI handlers and checks the saved game values they change:
 * browsing and buying cars, unlocking tracks, painting, weapons, the daily reset, ad rewards,
 * story posting, cloud backup and the device check. Every test starts with Fresh and loads the
 * level with Garage. It then either invokes handlers by reflection through Click and Call, or
 * feeds text commands to Program.Run. GV and SetGV read and write the shared integer list
 * XML_DB.g_lis_GV_I, whose entry 0 is the money, starting at 5000.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using iGUI;
using Xunit;

public class GarageTests
{
	static void Fresh()
	{
		Play.Fresh();
		XML_DB.g_strUDID = "";
		XML_DB.g_bPost_GameInit = true;	// no game-init post unless a test asks for one
	}

	// The garage level as the program loads it.
	static iGUICode_World Garage()
	{
		// Registers the levels, loads level 1 at once and runs two frames, so the level's start-up
		// code has run before the GUI object is looked up.
		Levels.Register();
		StandIn.LoadLevelNow(1);
		Play.Frames(2);
		return GameObject.Find("GUI").GetComponent<iGUICode_World>();
	}

	// As the player's click: the element's handler, a slider's value set first.
	static void Click(iGUICode_World w, string strName, int nValue = 0)
	{
		Transform t = w.transform.Find(strName);
		iGUIElement el = t ? t.GetComponent<iGUIElement>() : null;
		// Only a positive nValue is written, through setValueSilent, before the handler runs, so a
		// slider can never be set to 0 this way.
		if (nValue > 0) el.setValueSilent(nValue);
		// The handler names are tried in this order and only the first public one found is
		// invoked, so an element with both _Click and _ClickUp only gets _Click.
		foreach (string strEvent in new[] { "_Click", "_ClickUp", "_DragEnd" })
		{
			MethodInfo mi = typeof(iGUICode_World).GetMethod(strName + strEvent);
			// DoNotWrapExceptions lets an exception thrown inside the handler surface as itself
			// instead of as a TargetInvocationException.
			if (mi != null) { mi.Invoke(w, BindingFlags.DoNotWrapExceptions, null, new object[] { el }, null); return; }
		}
		Assert.Fail("no handler for " + strName);
	}

	static void Call(iGUICode_World w, string strName, params object[] a)
	{
		// Reaches a non-public instance method such as Car_Action by name; a wrong name yields a
		// null MethodInfo and a NullReferenceException.
		typeof(iGUICode_World).GetMethod(strName, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(w, BindingFlags.DoNotWrapExceptions, null, a, null);
	}

	static int GV(int n) { return (int)XML_DB.g_lis_GV_I[n].nValue; }
	static void SetGV(int n, int nValue) { XML_DB.g_lis_GV_I[n].nValue = nValue; }
	static string S(int n) { return (string)XML_DB.g_lis_BaseValue_S[n].sValue; }
	/// <summary>
	/// Finds the car model tagged with S(78) followed by the car number; its renderer's enabled
	/// flag shows whether that car is on display.
	/// </summary>
	static Renderer ShowCar(int n) { return GameObject.FindWithTag(S(78) + n).GetComponent<Renderer>(); }

	// The player's commands on the program's levels; returns what it printed.
	static string Run(string strCommands)
	{
		StringWriter sw = new StringWriter();
		// quit is appended so that Program.Run reaches an end to its input; everything it writes
		// is collected in the StringWriter.
		Program.Run(new StringReader(strCommands + "quit\n"), sw);
		return sw.ToString();
	}

	static iGUICode_World Gui() { return GameObject.Find("GUI").GetComponent<iGUICode_World>(); }

	[Fact]
	public void Browsing_cars_shows_only_the_selected_car_and_the_arrows_it_allows()
	{
		Fresh();
		iGUICode_World w = Garage();
		Assert.True(ShowCar(0).enabled);
		Assert.False(ShowCar(1).enabled || w.image142.enabled);

		// image143 steps right. GV(33) holds the selected car, and at car 1 both arrows show while
		// the slider reads 2, one more than the car number.
		Click(w, "image143");
		Assert.Equal(1, GV(33));
		Assert.True(ShowCar(1).enabled && w.image142.enabled && w.image143.enabled);
		Assert.False(ShowCar(0).enabled);
		Assert.Equal(2f, w.intHorizontalSlider2.value);
		Assert.StartsWith("Engine 170", w.labelCarDetail.label.text);

		// At car 2 the right arrow and image288 are hidden, so car 2 is the last car.
		Click(w, "image143");
		Assert.Equal(2, GV(33));
		Assert.False(w.image143.enabled || w.image288.enabled);

		// Slider value 1 selects car 0 again. The left arrow image142 is then hidden, and clicking
		// it leaves GV(33) at 0.
		Click(w, "intHorizontalSlider2", 1);
		Assert.Equal(0, GV(33));
		Assert.True(ShowCar(0).enabled && w.image143.enabled);
		Assert.False(ShowCar(2).enabled || w.image142.enabled);
		Click(w, "image142");
		Assert.Equal(0, GV(33));
	}

	[Fact]
	public void Buying_a_car_with_money_unlocks_it_and_shows_the_thanks_panel()
	{
		Fresh();
		iGUICode_World w = Garage();
		Click(w, "image143");
		Assert.True(w.button66.enabled && !w.button66.passive);

		// button66 pays car 1's price of 3000 out of 5000, leaving 2000, clears the car's lock and
		// raises GV(29) to 1.
		Click(w, "button66");
		Assert.Equal(0, XML_DB.lis_CarData[1].nLock);
		Assert.Equal(2000, GV(0));
		Assert.Equal(1, GV(29));
		Assert.StartsWith(2000.ToString("c0") + " / 10", w.labelMoney.label.text);
		Assert.False(w.button66.enabled || w.button67.enabled);
		Assert.True(w.container19.enabled);
		Assert.Equal("Car bought", w.labelRankInput.label.text);
	}

	// car 1: Price 3000, Price_PLAY and PriceT1 "2000_5", PriceT0 "1500_5_1"
	[Theory]
	[InlineData(80, 2999, 10, 1, 2999, 10, 1)]
	[InlineData(81, 5000, 10, 1, 3000, 5, 1)]
	[InlineData(81, 5000, 4, 1, 5000, 4, 1)]
	[InlineData(181, 5000, 10, 1, 3500, 5, 0)]
	[InlineData(181, 5000, 10, 0, 5000, 10, 0)]
	[InlineData(182, 5000, 10, 1, 3000, 5, 1)]
	[InlineData(182, 1999, 10, 1, 1999, 10, 1)]
	public void Each_car_price_type_takes_its_amounts_or_refuses_when_one_falls_short(int nType, int nMoney, int nPoints, int nFBs,
		int nMoneyAfter, int nPointsAfter, int nFBsAfter)
	{
		Fresh();
		iGUICode_World w = Garage();
		Click(w, "image143");
		SetGV(0, nMoney); SetGV(22, nPoints); SetGV(23, nFBs);

		// Worked rows: at 5000 money and 10 points, type S(81) takes 2000 and 5, leaving 3000 and
		// 5, but with only 4 points it takes nothing. S(181) takes 1500 money, 5 points and 1 FB
		// point, leaving 3500, 5 and 0, and refuses when no FB point is left. S(80) refuses 2999
		// against 3000, and S(182) refuses 1999 against 2000.
		Call(w, "Car_Action", S(114), S(nType));
		Assert.Equal(new[] { nMoneyAfter, nPointsAfter, nFBsAfter }, new[] { GV(0), GV(22), GV(23) });
		// Every accepted price in these rows costs money, so the car is unlocked exactly when the
		// money changed.
		Assert.Equal(nMoney == nMoneyAfter ? 1 : 0, XML_DB.lis_CarData[1].nLock);
	}

	[Fact]
	public void A_track_unlocks_with_the_slider_and_button68_only_after_the_previous_track()
	{
		Fresh();
		iGUICode_World w = Garage();
		// Slider value 2 shows track 1, so GV(51) becomes 1. The track is still locked, and
		// button68 offers it for sale.
		Click(w, "intHorizontalSlider1", 2);
		Assert.Equal(1, GV(51));
		Assert.Equal("Desert Oval (locked)", w.labelTrack.label.text);
		Assert.True(w.button68.enabled && !w.button68.passive);
		Assert.False(w.label16.enabled || w.button16.enabled);

		// Buying the track costs 4000 of the 5000, raises GV(30) to 1 and brings up button16 in
		// place of the buy button.
		Click(w, "button68");
		Assert.Equal(0, XML_DB.lis_SceneData[1].nLock);
		Assert.Equal(1000, GV(0));
		Assert.Equal(1, GV(30));
		Assert.Equal("Desert Oval", w.labelTrack.label.text);
		Assert.True(w.button16.enabled);
		Assert.False(w.button68.enabled);

		// With tracks 0 and 1 both locked, track 1 cannot be bought, because the track before it
		// is locked. label16 shows instead of either buy button.
		XML_DB.lis_SceneData[0].nLock = 1;
		XML_DB.lis_SceneData[1].nLock = 1;
		Click(w, "intHorizontalSlider1", 2);
		Assert.True(w.label16.enabled);
		Assert.False(w.button68.enabled || w.button69.enabled);
	}

	[Fact]
	public void Painting_picks_a_swatch_and_button95_buys_it_for_money_and_points()
	{
		Fresh();
		iGUICode_World w = Garage();
		// The image264 swatch previews its colour on car 0 and offers button95.
		Click(w, "image264");
		Assert.True(w.button95.enabled && !w.button95.passive);
		Assert.Equal(w.image264.color, ShowCar(0).material.color);

		// Buying costs 3000 money and 3 points, taking 5000 and 10 down to 2000 and 7, and stores
		// colour index 8 on car 0.
		Click(w, "button95");
		Assert.Equal(8, XML_DB.lis_CarData[0].nColor);
		Assert.Equal(2000, GV(0));
		Assert.Equal(7, GV(22));
		Assert.False(w.button95.enabled);

		// A colour already owned offers no purchase. With only 2 points, the image260 swatch
		// leaves button95 passive and clicking it changes nothing.
		Click(w, "image264");
		Assert.False(w.button95.enabled);
		SetGV(22, 2);
		Click(w, "image260");
		Assert.True(w.button95.passive);
		Click(w, "button95");
		Assert.Equal(8, XML_DB.lis_CarData[0].nColor);
		Assert.Equal(2000, GV(0));
	}

	[Fact]
	public void Weapons_are_bought_with_money_or_points_and_equipped_once_owned()
	{
		Fresh();
		iGUICode_World w = Garage();
		// button129 opens the weapon panel on Launcher 1, which car 0 already has equipped, so
		// neither the buy nor the equip button shows.
		Click(w, "button129");
		Assert.True(w.container10.enabled);
		Assert.Equal("Launcher 1", w.labelWeapon.label.text);
		Assert.False(w.button127.enabled || w.button126.enabled);

		Click(w, "image235");
		Assert.Equal("Launcher 2", w.labelWeapon.label.text);
		Assert.True(w.button127.enabled && w.button128.enabled);
		// button127 buys Launcher 2 for 3000 money and equips it as level 1.
		Click(w, "button127");
		Assert.Equal(2000, GV(0));
		Assert.Equal(1, XML_DB.lis_CarData[0].nWD_L_Launcher);
		Assert.True(XML_DB.WeaponDetail_Owned(0, 0, 0, 1));
		Assert.False(w.button127.enabled || w.button126.enabled);

		// Three more image235 clicks wrap round to Launcher 1, so the launcher list cycles through
		// four entries.
		Click(w, "image235");
		Click(w, "image235");
		Click(w, "image235");
		Assert.Equal("Launcher 1", w.labelWeapon.label.text);
		Assert.True(w.button126.enabled);
		// button126 equips the owned Launcher 1, setting the launcher level back to 0 at no
		// charge.
		Click(w, "button126");
		Assert.Equal(0, XML_DB.lis_CarData[0].nWD_L_Launcher);

		// button132 switches to guns. button128 pays 1000 money and 5 points for Gun 2, leaving
		// 1000 and 5, and equips it as level 1.
		Click(w, "button132");
		Click(w, "image235");
		Assert.Equal("Gun 2", w.labelWeapon.label.text);
		Click(w, "button128");
		Assert.Equal(new[] { 1000, 5, 1 }, new[] { GV(0), GV(22), XML_DB.lis_CarData[0].nWD_L_Gun });

		// The next gun cannot be afforded: both buy buttons are passive, and a click leaves money,
		// points and the equipped gun as they were.
		Click(w, "image235");
		Assert.True(w.button127.passive && w.button128.passive);
		Click(w, "button127");
		Assert.Equal(new[] { 1000, 5, 1 }, new[] { GV(0), GV(22), XML_DB.lis_CarData[0].nWD_L_Gun });
		Assert.False(XML_DB.WeaponDetail_Owned(0, 2, 0, 2));
	}

	[Fact]
	public void The_day_counters_are_cleared_once_a_day()
	{
		Fresh();
		// the day stamp is the last midnight GMT+8 (the clock read as GMT), in seconds since 1970 + 8 h
		Func<int> Day = () => (int)(DateTime.Now.AddHours(8).Date - DateTime.UnixEpoch).TotalSeconds;
		// The stamp is taken both before and after the level starts, so the check still holds if
		// midnight passes in between.
		int nDay = Day();
		Garage();
		Assert.Contains(GV(32), new[] { nDay, Day() });
		// Signs in, so that the later check can show that the daily reset signs the player out
		// again.
		welvitra_fb_work.Act_LoadUserData();
		int[] arrDaily = { 26, 27, 28, 29, 30, 31, 41, 46, 68 };
		foreach (int n in arrDaily) SetGV(n, 5);
		SetGV(0, 1234);
		// A second start on the same day keeps all nine counters.
		Garage();
		foreach (int n in arrDaily) Assert.Equal(5, GV(n));
		Assert.True(welvitra_fb_work.Act_Check_Valid_ID());

		int nToday = GV(32);
		// Moving the stamp back by 86400 seconds, one day, makes the next start clear the nine
		// counters and write today's stamp again, while the money is kept.
		SetGV(32, nToday - 86400);
		Garage();
		foreach (int n in arrDaily) Assert.Equal(0, GV(n));
		Assert.Equal(nToday, GV(32));
		Assert.Equal(1234, GV(0));
		Assert.False(welvitra_fb_work.Act_Check_Valid_ID());	// signed out
	}

	// interstitial (button71): 200 money and 1 point after 15 s away; banner (shown after a short interstitial): 1 point after 10 s
	[Theory]
	[InlineData("", 15, 5200, 11)]
	[InlineData("", 14, 5000, 10)]
	[InlineData("away 5\nframes 1\n", 10, 5000, 11)]
	[InlineData("away 5\nframes 1\n", 9, 5000, 10)]
	public void An_ad_pays_its_reward_only_after_the_required_seconds_away(string strFirst, int nSec, int nMoney, int nPoints)
	{
		Fresh();
		// Rows: 15 s away after button71 pays 200 money and 1 point, taking 5000 and 10 to 5200
		// and 11, while 14 s pays nothing. After a first 5 s away, 10 s pays the point alone.
		Run("frames 2\nclick button71\n" + strFirst + "away " + nSec + "\nframes 2\n");
		iGUICode_World w = Gui();

		Assert.Equal(new[] { nMoney, nPoints }, new[] { GV(0), GV(22) });
		// Only a paid row brings the points to 11, so that alone marks the payout.
		bool bPaid = nPoints == 11;
		// After the banner, exactly one of container19 and container24 is shown: 19 when paid, 24
		// otherwise. After the interstitial alone, label126 reports the outcome instead.
		if (strFirst != "") Assert.Equal(bPaid ? w.container19 : w.container24, new[] { w.container19, w.container24 }.Single(c => c.enabled));
		else Assert.Equal(bPaid ? "Reward received" : "Watch the whole ad for the reward", w.label126.label.text);
	}

	[Fact]
	public void Watching_the_ad_unlocks_an_ad_locked_car_only_after_15_seconds_online()
	{
		Fresh();
		iGUICode_World w = Garage();
		// Two steps right reach car 2, which is ad-locked: button31 offers the ad and the buy
		// button66 is hidden.
		Click(w, "image143");
		Click(w, "image143");
		Assert.True(w.button31.enabled);
		Assert.False(w.button66.enabled);

		Click(w, "button31");
		// With StandIn.Reachable false the request reports no connection. Once it is reachable,
		// the loading text shows and button143 stays hidden until 150 frames have passed.
		StandIn.Reachable = false;
		Play.Frames(1);
		Assert.Equal("No internet connection", w.label227.label.text);
		StandIn.Reachable = true;
		Play.Frames(1);
		Assert.False(w.button143.enabled);
		Assert.StartsWith("Loading ad", w.label227.label.text);
		Play.Frames(150);	// the ad loads for 5 s of game time
		Assert.True(w.button143.enabled);
		Click(w, "button143");
		// 14 s away is one short, so car 2's EnB stays 1 and the ad has to load again before
		// button143 returns.
		welvitra_adv_work.Away(14);
		Play.Frames(1);
		Assert.Equal(1, (int)XML_DB.g_lis_Car[2].EnB);
		Assert.False(w.button143.enabled);
		Play.Frames(150);
		Assert.True(w.button143.enabled);
		Click(w, "button143");
		// 15 s away unlocks the car: EnB becomes 0, button31 goes away and button66 shows,
		// passive.
		welvitra_adv_work.Away(15);
		Play.Frames(1);
		Assert.Equal(0, (int)XML_DB.g_lis_Car[2].EnB);
		Assert.Equal("Unlocked", w.label227.label.text);
		Assert.False(w.button31.enabled);
		Assert.True(w.button66.enabled && w.button66.passive);
	}

	// button57 posts the story once signed in (button140 signs in); the share is rewarded once
	[Fact]
	public void A_posted_story_gives_one_FB_point_once()
	{
		Fresh();
		// The first button57 click comes before sign-in, and gv 23 then prints 0. After button140
		// signs in, the post is made, and the last click finds button57 switched off, so the share
		// pays only once.
		string strOut = Run("frames 2\nclick button57\nframes 2\ngv 23\nclick button140\nclick button57\nframes 3\nclick button57\n");
		iGUICode_World w = Gui();
		Assert.Contains("> gv 23 = 0", strOut);
		Assert.Contains("> button57 is off, not clicked", strOut);
		Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { GV(21), GV(23), GV(28), GV(47) });
		Assert.True(w.container19.enabled);
		Assert.Equal("Thanks for sharing: +1 FB point", w.labelRankInput.label.text);
	}

	[Fact]
	public void Cloud_backup_and_restore_bring_back_the_progress_of_the_signed_in_player()
	{
		Fresh();
		// Port 0 lets the system pick a free port; WWW_SERVER passes the server's address to the
		// game.
		GameServer srv = GameServer.Start(0);
		Environment.SetEnvironmentVariable("WWW_SERVER", srv.Url);
		try
		{
			iGUICode_World w = Garage();
			StandIn.Reachable = false;
			// Restore fails while offline, and before any backup has been made the server has
			// nothing for this player.
			Click(w, "button141");
			Assert.Equal("No internet connection", w.label226.label.text);
			StandIn.Reachable = true;
			Click(w, "button141");
			Play.Frames(1);
			Assert.Equal("No backup found", w.label226.label.text);

			// After a fresh level start, button140 uploads the current progress and then hides
			// itself.
			w = Garage();
			Click(w, "button140");
			Play.Frames(1);
			Assert.Equal("Backup done", w.label226.label.text);
			Assert.False(w.button140.enabled);

			Click(w, "image143");
			Click(w, "button66");
			// After 3000 is spent on car 1, a different identity is set before restoring. Restore
			// brings back 5000 money, car 1 locked and the slider on car 0, and replaces the
			// identity with the device's own.
			XML_DB.g_strUDID = "other-device-1";
			Click(w, "button141");
			Play.Frames(1);
			Assert.Equal("Restore done", w.label226.label.text);
			Assert.Equal(5000, GV(0));
			Assert.Equal(1, XML_DB.lis_CarData[1].nLock);
			Assert.StartsWith(5000.ToString("c0"), w.labelMoney.label.text);
			Assert.Equal(1f, w.intHorizontalSlider2.value);
			Assert.Equal(SystemInfo.deviceModel + SystemInfo.graphicsDeviceName + SystemInfo.graphicsDeviceVendor, XML_DB.g_strUDID);
		}
		finally { srv.Stop(); }
	}

	// A save whose identity is another device's goes back to the defaults and is reported;
	// an identity with none of the characters a 1 f 5 8 c is not taken as one.
	[Theory]
	[InlineData("other-phone-1", true)]
	[InlineData("xyz", false)]
	public void A_save_from_another_device_is_reset_and_reported(string strFileUDID, bool bReset)
	{
		Fresh();
		GameServer srv = GameServer.Start(0);
		Environment.SetEnvironmentVariable("WWW_SERVER", srv.Url);
		TextWriter old = Console.Out;
		StringWriter sw = new StringWriter();
		try
		{
			Garage();
			SetGV(0, 99999);
			XML_DB.g_strUDID = strFileUDID;
			// Saves 99999 money under the file identity. Clearing both flags then makes the next
			// level start read the save again and send the game-init post.
			XML_DB.GV_Save();
			XML_DB.g_bLoad_Done = false;
			XML_DB.g_bPost_GameInit = false;
			// Console output is captured to see the posts; the finally block puts the old writer
			// back before any assertion runs.
			Console.SetOut(sw);
			Garage();
		}
		finally { Console.SetOut(old); srv.Stop(); }

		string strDevice = SystemInfo.deviceModel + SystemInfo.graphicsDeviceName + SystemInfo.graphicsDeviceVendor;
		Assert.Equal(bReset ? 5000 : 99999, GV(0));
		Assert.Equal(strDevice, XML_DB.g_strUDID);
		// A reset is reported by a post that names the file identity and then the device's; the
		// game-init post names only the device.
		Assert.Equal(bReset, sw.ToString().Contains("OK%1%" + strFileUDID + "%" + strDevice + "%"));
		Assert.Contains("OK%1%" + strDevice + "%", sw.ToString());	// the game-init post
		Assert.True(XML_DB.g_bPost_GameInit);
	}
}
