/*
 * Drives the garage screen, where the player picks a car, paint, track and weapons. Start runs
 * once: it gathers the colour swatches and panels into lists, hides the panels that open on
 * demand, and replaces the save's device identity with this device's. It then shows only the
 * selected car and fills the sliders, track, car detail and money labels. Nearly every helper
 * reads the selected car (GV_I[33]) and track (GV_I[51]), which are clamped to the data and saved
 * after each change. The weapon shop works through WD_Level, which returns a reference into the
 * selected car's data so reading and writing a level share one path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using iGUI;

// Main part of the garage GUI: element fields, Start/Update and the helpers the other parts call.
public partial class iGUICode_World : MonoBehaviour
{
	[HideInInspector] public iGUIRoot root1;
	[HideInInspector] public iGUIButton button16;
	[HideInInspector] public iGUIButton button17;
	[HideInInspector] public iGUIButton button18;
	[HideInInspector] public iGUIButton button29;
	[HideInInspector] public iGUIButton button31;
	[HideInInspector] public iGUIButton button32;
	[HideInInspector] public iGUIButton button35;
	[HideInInspector] public iGUIButton button36;
	[HideInInspector] public iGUIButton button37;
	[HideInInspector] public iGUIButton button38;
	[HideInInspector] public iGUIButton button39;
	[HideInInspector] public iGUIButton button57;
	[HideInInspector] public iGUIButton button60;
	[HideInInspector] public iGUIButton button66;
	[HideInInspector] public iGUIButton button67;
	[HideInInspector] public iGUIButton button68;
	[HideInInspector] public iGUIButton button69;
	[HideInInspector] public iGUIButton button71;
	[HideInInspector] public iGUIButton button83;
	[HideInInspector] public iGUIButton button89;
	[HideInInspector] public iGUIButton button95;
	[HideInInspector] public iGUIButton button126;
	[HideInInspector] public iGUIButton button127;
	[HideInInspector] public iGUIButton button128;
	[HideInInspector] public iGUIButton button140;
	[HideInInspector] public iGUIButton button141;
	[HideInInspector] public iGUIButton button143;
	[HideInInspector] public iGUILabel label16;
	[HideInInspector] public iGUILabel label115;
	[HideInInspector] public iGUILabel label116;
	[HideInInspector] public iGUILabel label118;
	[HideInInspector] public iGUILabel label122;
	[HideInInspector] public iGUILabel label123;
	[HideInInspector] public iGUILabel label126;
	[HideInInspector] public iGUILabel label128;
	[HideInInspector] public iGUILabel label226;
	[HideInInspector] public iGUILabel label227;
	[HideInInspector] public iGUILabel labelMoney;		// money / points / FBs
	[HideInInspector] public iGUILabel labelTrack;		// selected track
	[HideInInspector] public iGUILabel labelCarDetail;	// selected car's engine, turbo, gear, wheel, suspension
	[HideInInspector] public iGUILabel labelWeapon;		// weapon shown in the shop (container10)
	[HideInInspector] public iGUILabel labelRankInput;	// message of the input panel (container19)
	[HideInInspector] public iGUIImage image142;
	[HideInInspector] public iGUIImage image143;
	[HideInInspector] public iGUIImage image195;
	[HideInInspector] public iGUIImage image201;
	[HideInInspector] public iGUIImage image287;
	[HideInInspector] public iGUIImage image288;
	[HideInInspector] public iGUIImage imageColor0;		// factory colours 0..3: no swatch picks them, SetImage_Color paints them too
	[HideInInspector] public iGUIImage imageColor1;
	[HideInInspector] public iGUIImage imageColor2;
	[HideInInspector] public iGUIImage imageColor3;
	[HideInInspector] public iGUIImage image260;
	[HideInInspector] public iGUIImage image261;
	[HideInInspector] public iGUIImage image262;
	[HideInInspector] public iGUIImage image263;
	[HideInInspector] public iGUIImage image264;
	[HideInInspector] public iGUIImage image265;
	[HideInInspector] public iGUIImage image266;
	[HideInInspector] public iGUIImage image267;
	[HideInInspector] public iGUIImage image268;
	[HideInInspector] public iGUIImage image269;
	[HideInInspector] public iGUIImage image270;
	[HideInInspector] public iGUIImage image271;
	[HideInInspector] public iGUIImage image272;
	[HideInInspector] public iGUIImage image273;
	[HideInInspector] public iGUIImage image274;
	[HideInInspector] public iGUIImage image275;
	[HideInInspector] public iGUIImage image276;
	[HideInInspector] public iGUIImage image277;
	[HideInInspector] public iGUIImage image278;
	[HideInInspector] public iGUIImage image279;
	[HideInInspector] public iGUIImage image280;
	[HideInInspector] public iGUIImage image281;
	[HideInInspector] public iGUIImage image282;
	[HideInInspector] public iGUIContainer container2;
	[HideInInspector] public iGUIContainer container7;
	[HideInInspector] public iGUIContainer container10;
	[HideInInspector] public iGUIContainer container11;
	[HideInInspector] public iGUIContainer container12;
	[HideInInspector] public iGUIContainer container13;
	[HideInInspector] public iGUIContainer container14;
	[HideInInspector] public iGUIContainer container15;
	[HideInInspector] public iGUIContainer container16;
	[HideInInspector] public iGUIContainer container19;
	[HideInInspector] public iGUIContainer container21;
	[HideInInspector] public iGUIContainer container24;
	[HideInInspector] public iGUIContainer container26;
	[HideInInspector] public iGUIContainer container29;
	[HideInInspector] public iGUIContainer container33;
	[HideInInspector] public iGUIContainer container37;
	[HideInInspector] public iGUIContainer container38;
	[HideInInspector] public iGUIIntHorizontalSlider intHorizontalSlider1;
	[HideInInspector] public iGUIIntHorizontalSlider intHorizontalSlider2;
	[HideInInspector] public iGUIScrollView scrollView3;

	const string g_str_ServerURL = "http://www.gameserver.example/app_db/aorrdx/";
	const string g_str_AppVersion = "1.0";

	/// <summary>
	/// The first cam_world found in Start; Update moves the camera only when one was found.
	/// </summary>
	Behaviour g_RTSCam;
	/// <summary>
	/// Swatch images indexed by colour id, built in Start.
	/// </summary>
	List<iGUIImage> g_lis_igui_Color;
	/// <summary>
	/// Every panel, so Set_All_Container_Passive can block or release them all at once.
	/// </summary>
	iGUIContainer[] g_arr_Container;

	bool g_bReqGameInit = true;
	bool g_bCheck_FBNew = true;
	bool g_b_DailyRewardFirstTime = true;
	bool g_b_Internet = true;
	bool g_b_Hide_Add_Button = false;
	bool g_b_Hide_Ranking = false;
	bool g_b_Adv_Click_Done = false;
	bool g_b_ADV_Trigger = false;
	bool g_b_InterAdvDone = false;
	int g_n_InterAdType = 1;			// 1 ad reward, 2 car ad-lock, 3 track ad-lock, 5 car detail ad-lock
	int g_n_InterAdv_Stage = 0;
	int g_n_ForceClose = 0;
	int g_n_Gift_UploadReq = 0;
	int g_n_Rank_Input_Type = 0;
	int g_nCheck_Run = 0;
	int g_n_Car_Detail_Sel = 0;
	int g_n_Cur_Sel_Car_Color = 0;
	int g_n_WeaponDeal_Sel_One = 0;
	int g_n_WeaponDeal_Sel_Two = 0;
	string g_str_last_page = string.Empty;

	// shop items 4..8 of setup_shop_item_detail_show: launcher, short and long range missiles, gun, mine
	int[] g_arr_ShopItem_One = {0,1,1,2,3};
	int[] g_arr_ShopItem_Two = {0,0,2,0,0};


	void Start()
	{
		cam_world[] arrCam = FindObjectsOfType(typeof(cam_world)) as cam_world[];
		if(arrCam != null && arrCam.Length > 0)
			g_RTSCam = arrCam[0];

		// index = colour id (image260 picks colour 4, see BodyColorImage)
		g_lis_igui_Color = new List<iGUIImage>{imageColor0,imageColor1,imageColor2,imageColor3,
			image260,image261,image262,image263,image264,image265,image266,image267,image268,image269,image270,image271,
			image272,image273,image274,image275,image276,image277,image278,image279,image280,image281,image282};

		g_arr_Container = new iGUIContainer[]{container2,container7,container10,container11,container12,container13,container14,container15,
			container16,container19,container21,container24,container26,container29,container33,container37,container38};

		// panels that open on demand
		container10.setEnabled(false);
		container16.setEnabled(false);
		container19.setEnabled(false);
		container24.setEnabled(false);
		container29.setEnabled(false);
		container37.setEnabled(false);
		container38.setEnabled(false);

		// The last page name is read from the string values at start.
		g_str_last_page = (string)XML_DB.g_lis_BaseValue_S[129].sValue;

		// a save file that came from another device goes back to the defaults
		string strDeviceUDID = Get_Device_UDID();
		// When the save has no identity, the file's identity is passed as an empty string;
		// whenever the file and device identities differ, this device's identity is stored and
		// saved afterwards.
		Check_Valid_File_UDID_2_Device_UDID(XML_DB.g_strUDID ?? "",strDeviceUDID,g_str_AppVersion);
		if(XML_DB.g_strUDID != strDeviceUDID)
		{
			XML_DB.g_strUDID = strDeviceUDID;
			XML_DB.GV_Save();
		}

		check_Daily_Time_Start();
		Check_UDID();

		// language texts (the price, colour and coin buttons get theirs from the display passes below)
		button83.label.text = XML_Get_ITEM_Text("button83",0);
		label227.label.text = XML_Get_ITEM_Text("label227",0);

		SetImage_Color();

		// only the selected car is shown
		for(int i = 0;i<XML_DB.g_lis_Car.Count;i++)
		{
			// Car objects are found by tag: the prefix from string value 78 followed by the car
			// index. Cars without a tagged object are skipped, and only the one matching GV_I[33]
			// is shown.
			string strTag = (string)XML_DB.g_lis_BaseValue_S[78].sValue + i;
			if(GameObject.FindWithTag(strTag))
				Show_Car(strTag,i == (int)XML_DB.g_lis_GV_I[33].nValue);
		}
		// Both sliders are 1-based: slider value n stands for index n - 1 in the scene or car
		// data.
		intHorizontalSlider1.min = 1;
		intHorizontalSlider1.max = XML_DB.g_lis_Scene.Count;
		intHorizontalSlider2.min = 1;
		intHorizontalSlider2.max = XML_DB.lis_CarData.Count;
		// sel_car clamps the selected car first, so the slider and arrows below read a valid
		// index.
		sel_car();
		intHorizontalSlider2.setValueSilent((int)XML_DB.g_lis_GV_I[33].nValue + 1);
		// The left arrows show unless the first car is selected, the right arrows unless the last
		// one is.
		image142.setEnabled((int)XML_DB.g_lis_GV_I[33].nValue > 0);
		image287.setEnabled((int)XML_DB.g_lis_GV_I[33].nValue > 0);
		image143.setEnabled((int)XML_DB.g_lis_GV_I[33].nValue < XML_DB.lis_CarData.Count-1);
		image288.setEnabled((int)XML_DB.g_lis_GV_I[33].nValue < XML_DB.lis_CarData.Count-1);
		sel_track_show_map();

		// The car and track actions run here with string value 79, in both the 80 and 81 variants,
		// the same pairs the buy buttons use with string value 114.
		Car_Action((string)XML_DB.g_lis_BaseValue_S[79].sValue,(string)XML_DB.g_lis_BaseValue_S[80].sValue);
		Car_Action((string)XML_DB.g_lis_BaseValue_S[79].sValue,(string)XML_DB.g_lis_BaseValue_S[81].sValue);
		Scene_Action((string)XML_DB.g_lis_BaseValue_S[79].sValue,(string)XML_DB.g_lis_BaseValue_S[80].sValue);
		Scene_Action((string)XML_DB.g_lis_BaseValue_S[79].sValue,(string)XML_DB.g_lis_BaseValue_S[81].sValue);
		CarDetail_Display_FULL();
		Car_Skin_Init();
		Update_Label_moeny_now();
		AddCoins_Label_Update();
	}

	void Update()
	{
		// Per-frame polling; the camera step runs only when Start found a cam_world.
		Check_Admob_Click();
		Check_FB_Input_After_Battle();
		if(g_RTSCam)
			Cam_Activity();
		Check_Connection_EnB();
	}

	// the identity Cloud_Restore writes into the save (XML_DB.g_strUDID)
	private string Get_Device_UDID()
	{
		// Built from the device model and the graphics device's name and vendor, so it stays the
		// same across runs on one device.
		return SystemInfo.deviceModel + SystemInfo.graphicsDeviceName + SystemInfo.graphicsDeviceVendor;
	}

	private string XML_Get_ITEM_Text(string strItem,int nIndex)
	{
		return XML_DB.Get_Lang(strItem,nIndex);
	}

	private void Update_Label_moeny_now()
	{
		// Money in the current culture's currency format without decimals (1500 shows as $1,500
		// under en-US), followed by string value 70, GV_I[22] and the FBs count from GV_I[23].
		labelMoney.label.text = ((int)XML_DB.g_lis_GV_I[0].nValue).ToString("c0")+(string)XML_DB.g_lis_BaseValue_S[70].sValue+XML_DB.g_lis_GV_I[22].nValue
			+" FBs: "+XML_DB.g_lis_GV_I[23].nValue;
	}

	private void sel_car()
	{
		// Keeps the selected car inside the car data (7 with five cars becomes 4), then applies
		// colour action 0 and saves.
		XML_DB.g_lis_GV_I[33].nValue = Mathf.Clamp((int)XML_DB.g_lis_GV_I[33].nValue,0,XML_DB.lis_CarData.Count-1);
		Car_Color_Action(0);
		XML_DB.GV_Save();
	}

	private void Sel_Track_Slider()
	{
		// Slider value n selects track n - 1, clamped to the scenes: a slider at 3 picks track 2.
		XML_DB.g_lis_GV_I[51].nValue = Mathf.Clamp((int)intHorizontalSlider1.value - 1,0,XML_DB.g_lis_Scene.Count-1);
		sel_track_show_map();
	}

	private void sel_track_show_map()
	{
		// Clamps the track and writes it back, puts the slider on it with setValueSilent, names
		// the track, marks it when nLock is 1, and saves.
		int nTrack = Mathf.Clamp((int)XML_DB.g_lis_GV_I[51].nValue,0,XML_DB.g_lis_Scene.Count-1);
		XML_DB.g_lis_GV_I[51].nValue = nTrack;
		intHorizontalSlider1.setValueSilent(nTrack + 1);

		labelTrack.label.text = XML_DB.g_lis_Scene[nTrack].Name;
		if(XML_DB.lis_SceneData[nTrack].nLock == 1)
			labelTrack.label.text += " "+XML_Get_ITEM_Text("labelTrack",1);

		XML_DB.GV_Save();
	}

	private void Car_Skin_Init()
	{
		// Starts the skin from the selected car's stored colour and hides the paint buy button.
		Change_Car_Skin(XML_DB.lis_CarData[(int)XML_DB.g_lis_GV_I[33].nValue].nColor);
		button95.setEnabled(false);
	}

	private void Change_Car_Skin(int nColorID)
	{
		// The colour is recorded even when the car object is missing; in that case nothing is
		// repainted.
		g_n_Cur_Sel_Car_Color = nColorID;

		int nCar = (int)XML_DB.g_lis_GV_I[33].nValue;
		GameObject target = GameObject.FindWithTag((string)XML_DB.g_lis_BaseValue_S[78].sValue + nCar);
		if(!target)	return;

		// Every carSkin and BodyClr under the car object is switched, so all of its painted parts
		// change together.
		foreach(carSkin skin in target.GetComponentsInChildren<carSkin>())
			skin.Skin_Change(nCar,nColorID);
		foreach(BodyClr clr in target.GetComponentsInChildren<BodyClr>())
			clr.ChangeClr(nColorID);
	}

	// engine, turbo, gear, wheel and suspension of the selected car: the g_lis_cardetail row of type nT at the car's level
	private void CarDetail_Display_FULL()
	{
		XML_DB.clsCarData cd = XML_DB.lis_CarData[(int)XML_DB.g_lis_GV_I[33].nValue];
		// Type codes 1, 2, 3, 4 and 6 line up with the five levels below. Each detail row with a
		// matching type and level adds one line, its underscores shown as spaces, and the last
		// line break is trimmed; no match leaves the label empty.
		int[] arrType = {1,2,3,4,6};
		int[] arrLv = {cd.nCS1_Engine,cd.nCS2_Turbo,cd.nCS3_Gear,cd.nCS4_Wheel,cd.nCS6_susp};
		string strText = string.Empty;

		for(int n = 0;n<arrType.Length;n++)
		{
			for(int i = 0;i<XML_DB.g_lis_cardetail.Count;i++)
			{
				if((int)XML_DB.g_lis_cardetail[i].nT == arrType[n] && (int)XML_DB.g_lis_cardetail[i].nLv == arrLv[n])
					strText += XML_Get_ITEM_Text("labelCarDetail",arrType[n])+" "+((string)XML_DB.g_lis_cardetail[i].strContent).Replace('_',' ')+"\n";
			}
		}
		labelCarDetail.label.text = strText.TrimEnd('\n');
	}

	private void CarDetail_Enable(int nSel)
	{
		// Remembers which detail was picked and shows the detail label.
		g_n_Car_Detail_Sel = nSel;
		labelCarDetail.setEnabled(true);
	}

	private void CarDetail_Display_Update(int nSel)
	{
		CarDetail_Display_FULL();
	}

	private void setup_shop_item_detail_show(int nItem)
	{
		// Shop items 4 to 8 map to indices 0 to 4 of the two tables; anything lower shows the
		// launcher and anything higher the mine. Item 6 gives (1, 2) and shows that missile's
		// current shop selection.
		int n = Mathf.Clamp(nItem - 4,0,g_arr_ShopItem_One.Length-1);
		WeaponDetail_Display(g_arr_ShopItem_One[n],g_arr_ShopItem_Two[n],WD_Level(true,g_arr_ShopItem_One[n],g_arr_ShopItem_Two[n]));
	}

	// next/previous level; past the last level of a missile type the arrow goes on to the next of the 6 missile types
	private void WeaponDetail_Select_Arrow(int nDir)
	{
		int nOne = g_n_WeaponDeal_Sel_One;
		int nTwo = g_n_WeaponDeal_Sel_Two;
		// Only missiles (first index 1) have several types; every other weapon has one, so running
		// past an end wraps its levels. A gun with five levels at level 4 moves forward to level
		// 0.
		int nTypes = (nOne == 1) ? 6 : 1;
		int nSeq = WD_Level(true,nOne,nTwo) + nDir;

		// Past the last level of a missile, the next type starts at level 0, so SRKM_Sky (type 1)
		// becomes type 2 at level 0. Going back from level 0 of type 0 lands on the last level of
		// type 5.
		if(nSeq >= XML_DB.Get_WeaponDetail_Count(nOne,nTwo))
		{
			nTwo = (nTwo + 1) % nTypes;
			nSeq = 0;
		}
		else if(nSeq < 0)
		{
			nTwo = (nTwo + nTypes - 1) % nTypes;
			nSeq = XML_DB.Get_WeaponDetail_Count(nOne,nTwo) - 1;
		}
		// A type with no levels yields -1 above, which is raised to 0 here.
		WeaponDetail_Display(nOne,nTwo,Mathf.Max(nSeq,0));
	}

	// shows weapon nSeq (and makes it the shop's selection): price on the buy buttons while it is not owned,
	// the select button once it is owned and not yet equipped
	private void WeaponDetail_Display(int nSelOne,int nSelTwo,int nSeq)
	{
		g_n_WeaponDeal_Sel_One = nSelOne;
		g_n_WeaponDeal_Sel_Two = nSelTwo;
		// Writes the shown level into the car's shop selection through the reference WD_Level
		// returns.
		WD_Level(true,nSelOne,nSelTwo) = nSeq;

		int nCar = (int)XML_DB.g_lis_GV_I[33].nValue;
		int nP = XML_DB.Get_WeaponDetail_Price(nSelOne,nSelTwo,nSeq);
		bool bOwned = XML_DB.WeaponDetail_Owned(nCar,nSelOne,nSelTwo,nSeq);

		// The caption index is the first index times 10 plus the second, so missile type 3 reads
		// entry 13; the level is shown counted from 1.
		labelWeapon.label.text = XML_Get_ITEM_Text("labelWeapon",nSelOne*10+nSelTwo)+" "+(nSeq+1);

		button127.label.text = XML_Get_ITEM_Text("button127",0)+" "+nP.ToString("c0");
		// The second buy price is half the money price plus 5 points per level index: a price of
		// 2000 at index 3 shows 1000 and 15.
		button128.label.text = XML_Get_ITEM_Text("button128",0)+" "+(nP/2).ToString("c0")+(string)XML_DB.g_lis_BaseValue_S[70].sValue+(5*nSeq);
		// Each buy button is passive while the player cannot pay its price.
		button127.passive = (int)XML_DB.g_lis_GV_I[0].nValue < nP;
		button128.passive = (int)XML_DB.g_lis_GV_I[0].nValue < nP/2 || (int)XML_DB.g_lis_GV_I[22].nValue < 5*nSeq;

		button127.setEnabled(!bOwned);
		button128.setEnabled(!bOwned);
		// The select button shows only for an owned level that differs from the equipped one.
		button126.setEnabled(bOwned && WD_Level(false,nSelOne,nSelTwo) != nSeq);
	}

	// nWD_Sel_* (shop selection) or nWD_L_* (equipped) of the selected car for a weapon
	private ref int WD_Level(bool bSel,int nSelOne,int nSelTwo)
	{
		// The returned reference points into the selected car's data object, so a write through it
		// changes that car's stored level. An unknown first index is treated as the launcher, and
		// an unknown missile type as SRKM_Ground.
		XML_DB.clsCarData cd = XML_DB.lis_CarData[(int)XML_DB.g_lis_GV_I[33].nValue];

		if(nSelOne == 1)
		{
			switch(nSelTwo)
			{
			case 1:	if(bSel) return ref cd.nWD_Sel_Rocket_SRKM_Sky;		return ref cd.nWD_L_Rocket_SRKM_Sky;
			case 2:	if(bSel) return ref cd.nWD_Sel_Rocket_LRKM_Ground;	return ref cd.nWD_L_Rocket_LRKM_Ground;
			case 3:	if(bSel) return ref cd.nWD_Sel_Rocket_LRKM_Sky;		return ref cd.nWD_L_Rocket_LRKM_Sky;
			case 4:	if(bSel) return ref cd.nWD_Sel_Rocket_AntiM_Ground;	return ref cd.nWD_L_Rocket_AntiM_Ground;
			case 5:	if(bSel) return ref cd.nWD_Sel_Rocket_AntiM_Sky;	return ref cd.nWD_L_Rocket_AntiM_Sky;
			default:	if(bSel) return ref cd.nWD_Sel_Rocket_SRKM_Ground;	return ref cd.nWD_L_Rocket_SRKM_Ground;
			}
		}
		if(nSelOne == 2)
		{
			if(bSel) return ref cd.nWD_Sel_Gun;
			return ref cd.nWD_L_Gun;
		}
		if(nSelOne == 3)
		{
			if(bSel) return ref cd.nWD_Sel_Mine;
			return ref cd.nWD_L_Mine;
		}
		if(bSel) return ref cd.nWD_Sel_Launcher;
		return ref cd.nWD_L_Launcher;
	}

	private void Set_All_Container_Passive(bool bPassive)
	{
		foreach(iGUIContainer c in g_arr_Container)
			c.passive = bPassive;
	}

	private void Update_Rank_Input_UI()
	{
		// The message uses g_n_Rank_Input_Type as the language index.
		labelRankInput.label.text = XML_Get_ITEM_Text("labelRankInput",g_n_Rank_Input_Type);
	}

	private void DataReset()
	{
		// Loads the default values and saves them at once.
		XML_DB.Load_Default();
		XML_DB.GV_Save();
	}

	private string Md5Sum(string strToEncrypt)
	{
		// The UTF-8 bytes are hashed with MD5, and each byte becomes two lowercase hex digits, so
		// 16 bytes give 32 characters and the final padding changes nothing.
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(strToEncrypt);
		byte[] hashBytes = System.Security.Cryptography.MD5.Create().ComputeHash(bytes);

		string hashString = "";
		for(int i = 0;i<hashBytes.Length;i++)
			hashString += Convert.ToString(hashBytes[i],16).PadLeft(2,'0');

		return hashString.PadLeft(32,'0');
	}

	private IEnumerator Post_GameInit()
	{
		// Sends this device's identity, platform and app version, with a hash of the identity
		// joined to string value 235.
		string strUDID = Get_Device_UDID();

		WWWForm form = new WWWForm();
		form.AddField("UDID",strUDID);
		form.AddField("platform",XML_DB.g_n_PlatformID.ToString());
		form.AddField("appVersion",g_str_AppVersion);
		form.AddField("hash",Md5Sum(strUDID + XML_DB.g_lis_BaseValue_S[235].sValue).ToLower());
		WWW www = new WWW(g_str_ServerURL + "gameInit.php",form);
		yield return www;

		// g_bPost_GameInit becomes true only for a reply without error that starts with OK.
		print(www.text);
		// a failed post may be tried again on the next visit of the garage
		XML_DB.g_bPost_GameInit = string.IsNullOrEmpty(www.error) && www.text.StartsWith("OK");
	}

	private IEnumerator Post_DeviceFileUDID(string strFileUDID,string strDeviceUDID,string appVersion)
	{
		WWWForm form = new WWWForm();
		form.AddField("fileUDID",strFileUDID);
		form.AddField("deviceUDID",strDeviceUDID);
		form.AddField("appVersion",appVersion);
		// The hash covers both identities plus string value 235; the reply is only printed.
		form.AddField("hash",Md5Sum(strFileUDID + strDeviceUDID + XML_DB.g_lis_BaseValue_S[235].sValue).ToLower());
		WWW www = new WWW(g_str_ServerURL + "deviceFileUDID.php",form);
		yield return www;

		print(www.text);
	}

	//--- buy buttons: the selected car (66 money, 67 money and points), the selected track (68, 69), the picked paint (95)
	public void button66_ClickUp(iGUIButton caller)
	{
		// Each buy button plays sound 0 first, then hands the selected item to the shared car,
		// track or colour action.
		XML_DB.SndEffect_Play(0);
		Car_Action((string)XML_DB.g_lis_BaseValue_S[114].sValue,(string)XML_DB.g_lis_BaseValue_S[80].sValue);
	}

	public void button67_ClickUp(iGUIButton caller)
	{
		XML_DB.SndEffect_Play(0);
		Car_Action((string)XML_DB.g_lis_BaseValue_S[114].sValue,(string)XML_DB.g_lis_BaseValue_S[81].sValue);
	}

	public void button68_ClickUp(iGUIButton caller)
	{
		XML_DB.SndEffect_Play(0);
		Scene_Action((string)XML_DB.g_lis_BaseValue_S[114].sValue,(string)XML_DB.g_lis_BaseValue_S[80].sValue);
	}

	public void button69_ClickUp(iGUIButton caller)
	{
		XML_DB.SndEffect_Play(0);
		Scene_Action((string)XML_DB.g_lis_BaseValue_S[114].sValue,(string)XML_DB.g_lis_BaseValue_S[81].sValue);
	}

	public void button95_ClickUp(iGUIButton caller)
	{
		XML_DB.SndEffect_Play(0);
		Car_Color_Action(1);
	}

	//--- race button: the race on the selected track (GV_I[51]), shown only for an owned track
	public void button16_ClickUp(iGUIButton caller)
	{
		XML_DB.SndEffect_Play(0);
		// Level 2 is the race scene; its result screen loads level 1 to come back.
		Application.LoadLevel(2);
	}

	//--- ad pages: which ad the player asks for (Check_Admob_Click pays it out)
	public void button31_ClickUp(iGUIButton caller)
	{
		XML_DB.SndEffect_Play(0);
		Show_AdLock_Page(2);
	}

	public void button17_ClickUp(iGUIButton caller)
	{
		XML_DB.SndEffect_Play(0);
		Show_AdLock_Page(3);
	}

	private void Show_AdLock_Page(int nType)
	{
		// Records which ad the page is for and clears g_b_Adv_Click_Done before opening the page.
		g_n_InterAdType = nType;
		g_b_Adv_Click_Done = false;
		container38.setEnabled(true);
	}

	public void button143_ClickUp(iGUIButton caller)
	{
		XML_DB.SndEffect_Play(0);
		// The interstitial is shown for whatever type the open page set.
		welvitra_adv_work.Act_Show_InterAd();
	}

	public void button71_ClickUp(iGUIButton caller)
	{
		XML_DB.SndEffect_Play(0);
		g_n_InterAdType = 1;
		// Type 1 is the ad reward; the button goes passive so it cannot be pressed again here.
		button71.passive = true;
		welvitra_adv_work.Act_Show_InterAd();
	}

	//--- share: the story goes out through the Facebook wrapper (Check_Admob_Click rewards it once posted)
	public void button57_ClickUp(iGUIButton caller)
	{
		XML_DB.SndEffect_Play(0);
		welvitra_fb_work.Act_PostStory();
	}
}
