/*
 * Tests XML_DB's static tables and saved progress: the values a garage load brings in, how money
 * is added or refused, how a car's weapons read their table rows, and how the Data_Int_set_Get
 * progress string survives a save and restart or is rejected by Data_Int_set_To when malformed.
 * Each test starts from Play.Fresh, Load_Default or a new XML_DB component, and private fields are
 * read by reflection through Field.
 */
using System.Collections;
using System.Reflection;
using UnityEngine;
using Xunit;

public class XmlDbTests
{
	static object Field(object o, string strName)
	{
		// Reads a public or private instance field by name; a wrong name makes GetField return
		// null and the call throw.
		return o.GetType().GetField(strName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o);
	}

	// A fresh start in the same save folder, as the API notes describe.
	static void Start_XML_DB()
	{
		StandIn.Reset();
		// Cleared before the component is added; the garage test shows it true once a load has
		// run.
		XML_DB.g_bLoad_Done = false;
		new GameObject("XML_DB").AddComponent<XML_DB>();
	}

	[Fact]
	public void Garage_level_loads_the_shipped_tables()
	{
		Play.Fresh();
		Levels.Register();
		StandIn.LoadLevelNow(1);

		Assert.True(XML_DB.g_bLoad_Done);
		Assert.Equal(69, XML_DB.g_lis_GV_I.Count);
		// Index 0 is the money, 5000 in a new game.
		Assert.Equal(5000, (int)XML_DB.g_lis_GV_I[0].nValue);
		Assert.Equal(1, (int)XML_DB.g_lis_GV_I[(int)GE_GLOBAL_VAL.SOUND_OZE].nValue);
		Assert.Equal(1, (int)XML_DB.g_lis_GV_I[50].nValue);
		Assert.Equal("ShowCar", (string)XML_DB.g_lis_BaseValue_S[78].sValue);
		Assert.Equal("gamedata?tag=hashcoin", (string)XML_DB.g_lis_BaseValue_S[262].sValue);
		Assert.Equal(200, (int)XML_DB.g_lis_BaseValue_I[11].nValue);

		// Only the first car and the first scene start unlocked.
		Assert.Equal(new[] { 0, 1, 1 }, XML_DB.lis_CarData.ConvertAll(d => d.nLock));
		Assert.Equal(1, (int)XML_DB.g_lis_Car[2].EnB);
		Assert.Equal("2000_5", (string)XML_DB.g_lis_Car[1].Price_PLAY);
		Assert.Equal(new[] { 0, 1 }, XML_DB.lis_SceneData.ConvertAll(d => d.nLock));
		Assert.Equal("wp_track1", XML_DB.g_lis_Scene[1].strWPFile);
		Assert.Equal("2000_300", XML_DB.g_lis_Scene[0].PrizeType1);

		// a colour for every swatch 0..26, three levels of each upgrade
		Assert.Equal(27, XML_DB.g_lis_cardetail.FindAll(d => d.nT == 0).Count);
		foreach (int nT in new[] { 1, 2, 3, 4, 6 })
			Assert.Equal(3, XML_DB.g_lis_cardetail.FindAll(d => d.nT == nT).Count);
		Assert.Equal("Shadow Off", XML_DB.Get_Lang("button31", 0));
		// An out-of-range language index gives an empty string, not an exception.
		Assert.Equal("", XML_DB.Get_Lang("button31", 99));
		Assert.Contains(StandIn.SceneObjects, go => go.tag == "ShowCar2");
	}

	[Fact]
	public void Save_and_restart_restore_the_same_progress()
	{
		Play.Fresh();
		Start_XML_DB();
		Assert.True(XML_DB.valueAdd(-1234));
		XML_DB.g_lis_GV_I[33].nValue = 2;
		XML_DB.g_lis_GV_LG[3].lValue = 1700000000L;
		XML_DB.lis_CarData[1].nLock = 0;
		XML_DB.lis_CarData[1].nWD_L_Gun = 2;
		XML_DB.lis_SceneData[1].nLock = 0;
		XML_DB.g_lis_Car[2].EnB = 0;
		XML_DB.WeaponDetail_Buy_In(1, 2, 0, 2);
		XML_DB.g_strUDID = "device-1";
		// The hash is saved with ES2 under the key held in base value 262 and returns as
		// g_strHashCoin after the restart.
		ES2.Save<string>("hash-1", XML_DB.g_lis_BaseValue_S[262].sValue);
		string strSaved = XML_DB.Data_Int_set_Get();
		XML_DB.GV_Save();

		// UDID is cleared before restarting, so the check below proves it came from the save.
		XML_DB.g_strUDID = "";
		Start_XML_DB();
		Assert.Equal(strSaved, XML_DB.Data_Int_set_Get());
		// The default 5000 less the 1234 spent gives 3766.
		Assert.Equal(3766, (int)XML_DB.g_lis_GV_I[0].nValue);
		Assert.Equal(2, XML_DB.lis_CarData[1].nWD_L_Gun);
		Assert.True(XML_DB.WeaponDetail_Owned(1, 2, 0, 2));
		// The same purchase with 0 as first argument is not owned: ownership depends on that
		// argument.
		Assert.False(XML_DB.WeaponDetail_Owned(0, 2, 0, 2));
		Assert.Equal("device-1", XML_DB.g_strUDID);
		Assert.Equal("hash-1", XML_DB.g_strHashCoin);

		// a new game (Load_Default) is not the saved one
		XML_DB.Load_Default();
		Assert.Equal(5000, (int)XML_DB.g_lis_GV_I[0].nValue);
		Assert.NotEqual(strSaved, XML_DB.Data_Int_set_Get());
	}

	[Fact]
	public void ValueAdd_refuses_to_overdraw_the_money()
	{
		Play.Fresh();
		XML_DB.Load_Default();
		// 5000 - 5001 would go negative, so it is refused and nothing is taken; -5000 reaches
		// exactly 0 and is allowed; -1 from 0 is refused; int.MaxValue from 0 fits, while one more
		// would overflow, so it is refused and the money stays at int.MaxValue.
		Assert.False(XML_DB.valueAdd(-5001));
		Assert.Equal(5000, (int)XML_DB.g_lis_GV_I[0].nValue);
		Assert.True(XML_DB.valueAdd(-5000));
		Assert.Equal(0, (int)XML_DB.g_lis_GV_I[0].nValue);
		Assert.False(XML_DB.valueAdd(-1));
		Assert.True(XML_DB.valueAdd(int.MaxValue));
		Assert.False(XML_DB.valueAdd(1));
		Assert.Equal(int.MaxValue, (int)XML_DB.g_lis_GV_I[0].nValue);
	}

	[Fact]
	public void Car_weapons_read_their_rows_of_the_weapon_table()
	{
		Play.Fresh();
		Levels.Register();
		StandIn.LoadLevelNow(1);
		GameObject car = Object.Instantiate(Resources.Load("PreFabCar/Car_0", typeof(GameObject))) as GameObject;
		RCKit2 kit = car.GetComponent<RCKit2>();
		kit.g_nWD_L_Gun = 2;
		kit.g_nWD_L_Launcher = 3;
		kit.g_nWD_L_Rocket_G = 2;
		kit.g_nWD_L_Rocket_A = 1;
		kit.g_nWD_L_Rocket_Z = 2;
		kit.g_nWD_L_Mine = 1;
		kit.Update_Inside_Property();

		// gun "2_0_0_400_180_12": speed, range and power from fields 3..5, on both sides
		int nGuns = 0;
		foreach (Shoot_Gun g in car.GetComponentsInChildren<Shoot_Gun>())
			if (g.g_nModel_ID == 2)
			{
				nGuns++;
				Assert.Equal(new[] { 400, 180, 12 }, new[] { (int)Field(g, "g_nSpeed_0"), (int)Field(g, "g_nDistance_0"), (int)Field(g, "g_DestoryPower_0") });
			}
		// One gun of model 2 on each side.
		Assert.Equal(2, nGuns);

		// missiles G and A from row (1, 0), Z from row (1, 1): "speed_distance_power"
		Shoot_Missile mis = null;
		foreach (Shoot_Missile m in car.GetComponentsInChildren<Shoot_Missile>())
			if (m.g_nModel_ID == 3) mis = m;
		string[] arrPPT = new string[3];
		int i = 0;
		foreach (Shoot_Missile.clsMissilePPT p in (IList)Field(mis, "g_lis_MissilePPT"))
			arrPPT[i++] = p.nSpeed + "_" + p.nDistance + "_" + p.nPower;
		// Stats in list order G, A, Z.
		Assert.Equal(new[] { "100_200_50", "90_175_40", "110_200_55" }, arrPPT);

		// launcher 3 "1_1_1_1": every option on, AIR and ZEUS allowed
		typeof(Shoot_Missile).GetMethod("InitG", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(mis, null);
		Assert.True((bool)Field(mis, "g_b_Shot_Rear") && (bool)Field(mis, "g_b_Shot_Sky") && (bool)Field(mis, "g_b_Shot_AM"));
		Assert.True((bool)Field(kit, "g_b_Missile_Air_Allow") && (bool)Field(kit, "g_b_Missile_Zeus_Allow"));

		// mine 1 "60": the whole entry is the power, and its model is the prefab it drops
		Shoot_Mine mine = car.GetComponentInChildren<Shoot_Mine>();
		Assert.Equal(60, (int)Field(mine, "g_DestoryPower"));
		Assert.Equal("Mine_1", mine.gobj_Mine.name);
	}

	[Theory]
	[InlineData("4000,", "4x00,")]
	[InlineData("4000,", "")]
	[InlineData("4000,", "99999999999,")]
	[InlineData("@0_2_0_1", "")]
	[InlineData("@0_2_0_1", "@0_2_x_1")]
	public void Data_Int_set_To_ignores_a_malformed_progress_string(string strFind, string strReplace)
	{
		Play.Fresh();
		XML_DB.Load_Default();
		XML_DB.valueAdd(-1000);
		XML_DB.lis_CarData[1].nLock = 0;
		XML_DB.WeaponDetail_Buy_In(0, 2, 0, 1);
		string strGood = XML_DB.Data_Int_set_Get();
		// 5000 less 1000 gives the leading 4000, and the weapon bought appears as @0_2_0_1 at the
		// end.
		Assert.StartsWith("4000,", strGood);
		Assert.EndsWith("@0_2_0_1", strGood);

		XML_DB.Load_Default();
		string strDefault = XML_DB.Data_Int_set_Get();
		// Each replacement spoils the string: a letter in the money, the money removed, a value
		// past int range (above 2147483647), the weapon removed, or a letter in it.
		// Data_Int_set_To then leaves the defaults, while the good string loads back unchanged.
		XML_DB.Data_Int_set_To(strGood.Replace(strFind, strReplace));
		Assert.Equal(strDefault, XML_DB.Data_Int_set_Get());
		XML_DB.Data_Int_set_To(strGood);
		Assert.Equal(strGood, XML_DB.Data_Int_set_Get());
	}
}
