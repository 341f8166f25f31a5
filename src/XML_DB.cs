/*
 * Loads the shipped tables from XML text assets into static lists and keeps the player's progress
 * in those same lists. Awake loads only once per process and then lays the ES2 save string, the
 * UDID and the coin hash over the defaults. Progress is written out as one '@'-separated string
 * and read back only when every section matches the loaded table sizes. Callers change the lists
 * in place and must call GV_Save to keep the changes. Money sits in GV_I[0] and changes through
 * valueAdd; bought weapons are string keys in g_lis_WD_Own.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using CodeStage.AntiCheat.ObscuredTypes;

// The game's data tables (Resources/xml/db.xml and lang.xml), the saved progress and the money rules.
public class XML_DB : MonoBehaviour {

	/// <summary>
	/// These are classes rather than structs, so list entries are shared references that callers
	/// such as the shop change in place.
	/// </summary>
	public class clsBaseIntValue	{	public ObscuredInt nValue;	}
	public class clsBaseStringValue	{	public ObscuredString sValue = "";	}
	public class clsBaseLongValue	{	public long lValue;	}

	public class clsCar{
		public string Name;
		public ObscuredInt Price, EnB, MADC;
		public ObscuredString PriceT0, PriceT1, Price_PLAY, strColor_P;
	}

	public class clsScene{
		public string Name, strWPFile, PrizeType1, PrizeType2;
		public ObscuredInt Price, EnB;
		public ObscuredString PriceT0, PriceT1, Price_PLAY;
	}

	public class clsCarDetail{
		public ObscuredInt nT, nLv;
		public ObscuredString strContent;
	}

	public class clsWeaponDetail{
		public int nSelOne, nSelTwo, nSeq, nPrice;
		public string strContent;
	}

	// per-car progress: lock, colour, upgrade levels (g_n_CS*_ of the car), equipped (nWD_L_) and shop-selected (nWD_Sel_) weapons
	public class clsCarData{
		public int nLock, nColor, nCS1_Engine, nCS2_Turbo, nCS3_Gear, nCS4_Wheel, nCS6_susp;
		public int nWD_L_Launcher, nWD_L_Rocket_SRKM_Ground, nWD_L_Rocket_SRKM_Sky, nWD_L_Rocket_LRKM_Ground, nWD_L_Rocket_LRKM_Sky,
			nWD_L_Rocket_AntiM_Ground, nWD_L_Rocket_AntiM_Sky, nWD_L_Gun, nWD_L_Mine;
		public int nWD_Sel_Launcher, nWD_Sel_Rocket_SRKM_Ground, nWD_Sel_Rocket_SRKM_Sky, nWD_Sel_Rocket_LRKM_Ground, nWD_Sel_Rocket_LRKM_Sky,
			nWD_Sel_Rocket_AntiM_Ground, nWD_Sel_Rocket_AntiM_Sky, nWD_Sel_Gun, nWD_Sel_Mine;

		/// <summary>
		/// This must equal the number of values in Get_Arr and of reads in Set_Arr (7 + 9 + 9 =
		/// 25); changing it makes older save strings fail the car-section length check, and they
		/// are then ignored.
		/// </summary>
		public const int FIELDS = 25;

		public int[] Get_Arr(){
			return new int[]{nLock, nColor, nCS1_Engine, nCS2_Turbo, nCS3_Gear, nCS4_Wheel, nCS6_susp,
				nWD_L_Launcher, nWD_L_Rocket_SRKM_Ground, nWD_L_Rocket_SRKM_Sky, nWD_L_Rocket_LRKM_Ground, nWD_L_Rocket_LRKM_Sky,
				nWD_L_Rocket_AntiM_Ground, nWD_L_Rocket_AntiM_Sky, nWD_L_Gun, nWD_L_Mine,
				nWD_Sel_Launcher, nWD_Sel_Rocket_SRKM_Ground, nWD_Sel_Rocket_SRKM_Sky, nWD_Sel_Rocket_LRKM_Ground, nWD_Sel_Rocket_LRKM_Sky,
				nWD_Sel_Rocket_AntiM_Ground, nWD_Sel_Rocket_AntiM_Sky, nWD_Sel_Gun, nWD_Sel_Mine};
		}

		/// <summary>
		/// Reads FIELDS values starting at n; n is a copy, so the caller's offset is not moved.
		/// </summary>
		public void Set_Arr(long[] a, int n){
			nLock = (int)a[n++]; nColor = (int)a[n++]; nCS1_Engine = (int)a[n++]; nCS2_Turbo = (int)a[n++]; nCS3_Gear = (int)a[n++];
			nCS4_Wheel = (int)a[n++]; nCS6_susp = (int)a[n++];
			nWD_L_Launcher = (int)a[n++]; nWD_L_Rocket_SRKM_Ground = (int)a[n++]; nWD_L_Rocket_SRKM_Sky = (int)a[n++];
			nWD_L_Rocket_LRKM_Ground = (int)a[n++]; nWD_L_Rocket_LRKM_Sky = (int)a[n++]; nWD_L_Rocket_AntiM_Ground = (int)a[n++];
			nWD_L_Rocket_AntiM_Sky = (int)a[n++]; nWD_L_Gun = (int)a[n++]; nWD_L_Mine = (int)a[n++];
			nWD_Sel_Launcher = (int)a[n++]; nWD_Sel_Rocket_SRKM_Ground = (int)a[n++]; nWD_Sel_Rocket_SRKM_Sky = (int)a[n++];
			nWD_Sel_Rocket_LRKM_Ground = (int)a[n++]; nWD_Sel_Rocket_LRKM_Sky = (int)a[n++]; nWD_Sel_Rocket_AntiM_Ground = (int)a[n++];
			nWD_Sel_Rocket_AntiM_Sky = (int)a[n++]; nWD_Sel_Gun = (int)a[n++]; nWD_Sel_Mine = (int)a[n++];
		}
	}

	public class clsSceneData	{	public int nLock;	}

	public static List<clsBaseIntValue> g_lis_GV_I = new List<clsBaseIntValue>();
	public static List<clsBaseIntValue> g_lis_GV_I_New = new List<clsBaseIntValue>();		// g_lis_GV_I of a new game (the data's defaults)
	public static List<clsBaseLongValue> g_lis_GV_LG = new List<clsBaseLongValue>();
	public static List<clsBaseStringValue> g_lis_BaseValue_S = new List<clsBaseStringValue>();
	public static List<clsBaseIntValue> g_lis_BaseValue_I = new List<clsBaseIntValue>();
	public static List<clsCar> g_lis_Car = new List<clsCar>();
	public static List<clsScene> g_lis_Scene = new List<clsScene>();
	public static List<clsCarDetail> g_lis_cardetail = new List<clsCarDetail>();
	public static List<clsWeaponDetail> g_lis_WeaponDetail = new List<clsWeaponDetail>();
	public static List<clsCarData> lis_CarData = new List<clsCarData>();
	public static List<clsSceneData> lis_SceneData = new List<clsSceneData>();
	public static List<string> g_lis_WD_Own = new List<string>();		// bought weapons, "car_selOne_selTwo_seq"
	public static Dictionary<string,string> g_dic_Lang = new Dictionary<string,string>();

	public static bool g_bLoad_Done;
	public static bool g_bPost_GameInit;
	public static bool g_b_GameInsideIAP;
	public static bool g_b_Hide_FB_Button;
	public static bool g_b_Hide_Game_FB;
	public static bool g_b_FrontFB_Sharing;
	public static int g_n_PlatformID = 0;
	public static int g_n_ADBuyItemCur;
	public static string g_strHashCoin = "";
	public static string g_strUDID = "";

	const string g_str_SaveFile = "gamedata?tag=progress";
	const string g_str_UDIDFile = "gamedata?tag=udid";
	static XML_DB g_Inst;


	/// <summary>
	/// g_Inst is replaced on every Awake, so sounds play from the newest instance, while the tables
	/// are loaded only the first time.
	/// </summary>
	void Awake(){
		g_Inst = this;
		if(g_bLoad_Done)	return;

		Load_Default();
		if(ES2.Exists(g_str_SaveFile))
			Data_Int_set_To(ES2.Load<string>(g_str_SaveFile));
		if(ES2.Exists(g_str_UDIDFile))
			g_strUDID = ES2.Load<string>(g_str_UDIDFile);
		// The key for the hash is read from BaseValue_S[262], so it exists only after Load_Default
		// has filled that table.
		if(ES2.Exists((string)g_lis_BaseValue_S[262].sValue))
			g_strHashCoin = ES2.Load<string>((string)g_lis_BaseValue_S[262].sValue);

		g_bLoad_Done = true;
	}

	/// <summary>
	/// Grows the list with default entries until nID is valid, so IDs may come in any order or with
	/// gaps; IDs 0 and 3 give four entries, with 1 and 2 left at their defaults.
	/// </summary>
	static T At<T>(List<T> lis, int nID) where T : new(){
		while(lis.Count <= nID)	lis.Add(new T());
		return lis[nID];
	}

	static XMLInStream XML_Open(string strName){
		// A missing asset gives a null TextAsset, and ToString then throws.
		return new XMLInStream(((TextAsset)Resources.Load("xml/" + strName, typeof(TextAsset))).ToString());
	}

	// the shipped tables and a new game's progress (no save file is read)
	public static void Load_Default(){
		// Every list is replaced, so a second call starts over rather than adding to old data.
		g_lis_GV_I = new List<clsBaseIntValue>();		g_lis_GV_LG = new List<clsBaseLongValue>();
		g_lis_BaseValue_S = new List<clsBaseStringValue>();	g_lis_BaseValue_I = new List<clsBaseIntValue>();
		g_lis_Car = new List<clsCar>();		g_lis_Scene = new List<clsScene>();		g_lis_cardetail = new List<clsCarDetail>();
		g_lis_WeaponDetail = new List<clsWeaponDetail>();	lis_CarData = new List<clsCarData>();	lis_SceneData = new List<clsSceneData>();
		g_lis_WD_Own = new List<string>();		g_dic_Lang = new Dictionary<string,string>();

		XMLInStream xs = XML_Open("db");
		xs.List("GV_I", delegate(XMLInStream e){	e.Attribute("ID", out int nID).Attribute("V", out int nV);	At(g_lis_GV_I, nID).nValue = nV;	});
		// A value copy taken before any save file is applied, so it keeps the data's defaults.
		g_lis_GV_I_New = g_lis_GV_I.ConvertAll(v => new clsBaseIntValue{ nValue = v.nValue });
		xs.List("GV_LG", delegate(XMLInStream e){	e.Attribute("ID", out int nID).Attribute("V", out string sV);	At(g_lis_GV_LG, nID).lValue = long.Parse(sV, CultureInfo.InvariantCulture);	});
		xs.List("BS", delegate(XMLInStream e){	e.Attribute("ID", out int nID).Attribute("V", out string sV);	At(g_lis_BaseValue_S, nID).sValue = sV;	});
		xs.List("BI", delegate(XMLInStream e){	e.Attribute("ID", out int nID).Attribute("V", out int nV);	At(g_lis_BaseValue_I, nID).nValue = nV;	});
		// Each CAR row adds a clsCar and a clsCarData at the same index, so row order sets the car
		// IDs; the weapon fields stay 0.
		xs.List("CAR", delegate(XMLInStream e){
			clsCar c = new clsCar();
			clsCarData d = new clsCarData();
			e.Attribute("Name", out c.Name).Attribute("Price", out int nPrice).Attribute("PriceT0", out string sT0).Attribute("PriceT1", out string sT1)
				.Attribute("Price_PLAY", out string sPlay).Attribute("strColor_P", out string sClr).Attribute("EnB", out int nEnB).Attribute("MADC", out int nMADC)
				.Attribute("Lock", out d.nLock).Attribute("Color", out d.nColor).Attribute("Engine", out d.nCS1_Engine).Attribute("Turbo", out d.nCS2_Turbo)
				.Attribute("Gear", out d.nCS3_Gear).Attribute("Wheel", out d.nCS4_Wheel).Attribute("Susp", out d.nCS6_susp);
			c.Price = nPrice;	c.PriceT0 = sT0;	c.PriceT1 = sT1;	c.Price_PLAY = sPlay;	c.strColor_P = sClr;	c.EnB = nEnB;	c.MADC = nMADC;
			g_lis_Car.Add(c);
			lis_CarData.Add(d);
		});
		xs.List("SCENE", delegate(XMLInStream e){
			clsScene c = new clsScene();
			clsSceneData d = new clsSceneData();
			e.Attribute("Name", out c.Name).Attribute("WP", out c.strWPFile).Attribute("Price", out int nPrice).Attribute("PriceT0", out string sT0)
				.Attribute("PriceT1", out string sT1).Attribute("Price_PLAY", out string sPlay).Attribute("PrizeType1", out c.PrizeType1)
				.Attribute("PrizeType2", out c.PrizeType2).Attribute("EnB", out int nEnB).Attribute("Lock", out d.nLock);
			c.Price = nPrice;	c.PriceT0 = sT0;	c.PriceT1 = sT1;	c.Price_PLAY = sPlay;	c.EnB = nEnB;
			g_lis_Scene.Add(c);
			lis_SceneData.Add(d);
		});
		xs.List("CARDETAIL", delegate(XMLInStream e){
			e.Attribute("T", out int nT).Attribute("LV", out int nLv).Attribute("C", out string sC);
			g_lis_cardetail.Add(new clsCarDetail{ nT = nT, nLv = nLv, strContent = sC });
		});
		xs.List("WEAPON", delegate(XMLInStream e){
			clsWeaponDetail w = new clsWeaponDetail();
			e.Attribute("ONE", out w.nSelOne).Attribute("TWO", out w.nSelTwo).Attribute("SEQ", out w.nSeq).Attribute("C", out w.strContent).Attribute("P", out w.nPrice);
			g_lis_WeaponDetail.Add(w);
		});

		// Entries are keyed ID_N, so ID "label60" with N 3 is "label60_3"; a later duplicate
		// overwrites the earlier one.
		XML_Open("lang").List("ITEM", delegate(XMLInStream e){
			e.Attribute("ID", out string sID).Attribute("N", out int nN).Attribute("T", out string sT);
			g_dic_Lang[sID + "_" + nN] = sT;
		});
	}

	public static string Get_Lang(string strItem, int nIndex){
		string s;
		return g_dic_Lang.TryGetValue(strItem + "_" + nIndex, out s) ? s : "";
	}

	//--- saved progress: sections GV_I @ GV_LG @ car data (FIELDS per car) @ track locks @ car EnB @ track EnB @ bought weapons
	public static void GV_Save(){
		// Progress and UDID are saved together each time; a null UDID is stored as an empty
		// string.
		ES2.Save<string>(Data_Int_set_Get(), g_str_SaveFile);
		ES2.Save<string>(g_strUDID ?? "", g_str_UDIDFile);
	}

	public static string Data_Int_set_Get(){
		List<string> lisGV = g_lis_GV_I.ConvertAll(v => ((int)v.nValue).ToString(CultureInfo.InvariantCulture));
		List<string> lisLG = g_lis_GV_LG.ConvertAll(v => v.lValue.ToString(CultureInfo.InvariantCulture));
		List<string> lisCar = new List<string>();
		foreach(clsCarData d in lis_CarData)
			lisCar.AddRange(Array.ConvertAll(d.Get_Arr(), n => n.ToString(CultureInfo.InvariantCulture)));
		List<string> lisScene = lis_SceneData.ConvertAll(d => d.nLock.ToString(CultureInfo.InvariantCulture));
		List<string> lisCarEnB = g_lis_Car.ConvertAll(c => ((int)c.EnB).ToString(CultureInfo.InvariantCulture));
		List<string> lisSceneEnB = g_lis_Scene.ConvertAll(c => ((int)c.EnB).ToString(CultureInfo.InvariantCulture));

		// Always seven sections, even when a list is empty: GV_I {5,7} and GV_LG {100} start the
		// string as "5,7@100@...".
		return string.Join(",", lisGV) + "@" + string.Join(",", lisLG) + "@" + string.Join(",", lisCar) + "@" + string.Join(",", lisScene)
			+ "@" + string.Join(",", lisCarEnB) + "@" + string.Join(",", lisSceneEnB) + "@" + string.Join(",", g_lis_WD_Own);
	}

	// a string that does not fit the loaded tables changes nothing
	public static void Data_Int_set_To(string strIn){
		// Everything is parsed and checked before any field is assigned, so a bad string never
		// leaves progress half applied.
		if(string.IsNullOrEmpty(strIn))	return;
		string[] arrSec = strIn.Split('@');
		if(arrSec.Length != 7)	return;

		long[] arrGV = Parse_Nums(arrSec[0], g_lis_GV_I.Count, int.MaxValue);
		long[] arrLG = Parse_Nums(arrSec[1], g_lis_GV_LG.Count, long.MaxValue);
		// The car section must hold exactly cars × FIELDS numbers: 3 cars need 75.
		long[] arrCar = Parse_Nums(arrSec[2], lis_CarData.Count * clsCarData.FIELDS, int.MaxValue);
		long[] arrScene = Parse_Nums(arrSec[3], lis_SceneData.Count, int.MaxValue);
		long[] arrCarEnB = Parse_Nums(arrSec[4], g_lis_Car.Count, int.MaxValue);
		long[] arrSceneEnB = Parse_Nums(arrSec[5], g_lis_Scene.Count, int.MaxValue);
		// Each bought-weapon key must be four whole numbers joined by '_'; "2_1_3_0" is checked as
		// "2,1,3,0".
		string[] arrOwn = arrSec[6].Length == 0 ? new string[0] : arrSec[6].Split(',');
		if(arrGV == null || arrLG == null || arrCar == null || arrScene == null || arrCarEnB == null || arrSceneEnB == null)	return;
		foreach(string s in arrOwn)
			if(Parse_Nums(s.Replace('_', ','), 4, int.MaxValue) == null)	return;

		// The lMax bound of int.MaxValue keeps the casts to int from overflowing.
		for(int i = 0;i<arrGV.Length;i++)		g_lis_GV_I[i].nValue = (int)arrGV[i];
		for(int i = 0;i<arrLG.Length;i++)		g_lis_GV_LG[i].lValue = arrLG[i];
		for(int i = 0;i<lis_CarData.Count;i++)	lis_CarData[i].Set_Arr(arrCar, i * clsCarData.FIELDS);
		for(int i = 0;i<arrScene.Length;i++)	lis_SceneData[i].nLock = (int)arrScene[i];
		for(int i = 0;i<arrCarEnB.Length;i++)	g_lis_Car[i].EnB = (int)arrCarEnB[i];
		for(int i = 0;i<arrSceneEnB.Length;i++)	g_lis_Scene[i].EnB = (int)arrSceneEnB[i];
		g_lis_WD_Own = new List<string>(arrOwn);
	}

	// nCount whole numbers separated by ',' within +-lMax, else null
	static long[] Parse_Nums(string strIn, int nCount, long lMax){
		// Only a leading sign is allowed, with no spaces or group separators: "1,-2" with nCount 2
		// passes, while "1,,2" and "1, 2" fail.
		string[] arr = strIn.Length == 0 ? new string[0] : strIn.Split(',');
		if(arr.Length != nCount)	return null;
		long[] arrN = new long[nCount];
		for(int i = 0;i<nCount;i++)
			if(!long.TryParse(arr[i], NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out arrN[i]) || arrN[i] > lMax || arrN[i] < -lMax)	return null;
		return arrN;
	}

	//--- money: false (and no change) when the money would go below zero
	public static bool valueAdd(int nValue){
		// Adding as long catches int overflow: 2,000,000,000 + 500,000,000 exceeds int.MaxValue
		// and returns false, and 100 + -150 gives -50 and also returns false; in both cases
		// nothing changes.
		long lNew = (long)(int)g_lis_GV_I[0].nValue + nValue;
		if(lNew < 0 || lNew > int.MaxValue)	return false;
		g_lis_GV_I[0].nValue = (int)lNew;
		return true;
	}

	//--- weapons: nSelOne 0 launcher, 1 rocket (nSelTwo 0..5), 2 gun, 3 mine; nSeq = level
	static clsWeaponDetail Find_Weapon(int nSelOne, int nSelTwo, int nSeq){
		// Gives the first row that matches, or null when there is none.
		return g_lis_WeaponDetail.Find(w => w.nSelOne == nSelOne && w.nSelTwo == nSelTwo && w.nSeq == nSeq);
	}

	public static string Get_WeaponDetail_Content(int nType0, int nType1, int nID){
		clsWeaponDetail w = Find_Weapon(nType0, nType1, nID);
		return w == null ? string.Empty : w.strContent;
	}

	// a weapon that is not in the table can never be afforded
	public static int Get_WeaponDetail_Price(int nSelOne, int nSelTwo, int nSeq){
		clsWeaponDetail w = Find_Weapon(nSelOne, nSelTwo, nSeq);
		// int.MaxValue as the price means the check against money always fails.
		return w == null ? int.MaxValue : w.nPrice;
	}

	public static int Get_WeaponDetail_Count(int nSelOne, int nSelTwo){
		return g_lis_WeaponDetail.FindAll(w => w.nSelOne == nSelOne && w.nSelTwo == nSelTwo).Count;
	}

	public static void WeaponDetail_Buy_In(int nCarID, int nSelOne, int nSelTwo, int nSeq){
		// For example car 2, rocket type 1, subtype 3, level 0 gives "2_1_3_0". Only weapons in
		// the table are added, and duplicates are ignored; money is not taken and nothing is saved
		// here.
		string strKey = nCarID + "_" + nSelOne + "_" + nSelTwo + "_" + nSeq;
		if(Find_Weapon(nSelOne, nSelTwo, nSeq) != null && !g_lis_WD_Own.Contains(strKey))
			g_lis_WD_Own.Add(strKey);
	}

	// free weapons (price 0) come with every car
	public static bool WeaponDetail_Owned(int nCarID, int nSelOne, int nSelTwo, int nSeq){
		// A free weapon counts as owned for every car ID, even without a key.
		return Get_WeaponDetail_Price(nSelOne, nSelTwo, nSeq) == 0 || g_lis_WD_Own.Contains(nCarID + "_" + nSelOne + "_" + nSelTwo + "_" + nSeq);
	}

	//--- sound effect nID = AudioSource nID of the XML_DB object, when sound (GE_GLOBAL_VAL.SOUND_OZE) is on
	public static void SndEffect_Play(int nID){
		// Nothing plays unless the SOUND_OZE slot exists and holds exactly 1 and an instance
		// exists; an nID outside the object's AudioSources is ignored.
		if(g_lis_GV_I.Count <= (int)GE_GLOBAL_VAL.SOUND_OZE || (int)g_lis_GV_I[(int)GE_GLOBAL_VAL.SOUND_OZE].nValue != 1 || !g_Inst)	return;
		AudioSource[] arrSnd = g_Inst.GetComponents<AudioSource>();
		if(nID >= 0 && nID < arrSnd.Length)
			arrSnd[nID].Play();
	}
}
