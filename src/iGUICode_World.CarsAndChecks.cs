/*
 * Handles car browsing, ad and social return handling, daily counter resets, ID checks, colour
 * setup and camera touch gating for the world UI. Car_Sel_Prev and Car_Sel_Next step the car index
 * in XML_DB.g_lis_GV_I[33], hide the old tagged car model and show the new one, sync the slider
 * and arrow images, then refresh car actions, details and skin. Check_Admob_Click reads flags and
 * pause/resume timestamps on the ad and social helper classes, grants rewards into XML_DB counters
 * and saves them with GV_Save. RankInputShow opens container19 and records a type, and
 * image188_Click reads that type to close it.
 */
using UnityEngine;
using cdo_adv_work = welvitra_adv_work;
using cdo_fb_work = welvitra_fb_work;

public partial class iGUICode_World :  MonoBehaviour
{
	/// <summary>
	/// Steps the selection back by one and clamps it at 0, where the back arrows (image142,
	/// image287) are disabled; the forward arrows are re-enabled, since moving back always leaves a
	/// car ahead.
	/// </summary>
	private void Car_Sel_Prev()
	{
		XML_DB.SndEffect_Play(0);

		// hide
		string strTagName = (string)XML_DB.g_lis_BaseValue_S[78].sValue + (XML_DB.g_lis_GV_I[33].nValue);
		Show_Car(strTagName,false);
		
		XML_DB.g_lis_GV_I[33].nValue -= 1;
		if( (int)XML_DB.g_lis_GV_I[33].nValue <= 0)
		{
			XML_DB.g_lis_GV_I[33].nValue = 0;
			image142.setEnabled(false);
			image287.setEnabled(false);
		}

		// The slider is one-based, so index 2 shows as 3.
		intHorizontalSlider2.setValueSilent((int)XML_DB.g_lis_GV_I[33].nValue + 1);

		string strTagNameb = (string)XML_DB.g_lis_BaseValue_S[78].sValue + (XML_DB.g_lis_GV_I[33].nValue);
		Show_Car(strTagNameb,true);

		image143.setEnabled(true);
		image288.setEnabled(true);
		sel_car();
		// Refreshes car actions twice, with the same first argument and two different second
		// arguments from BaseValue_S[80] and [81].
		Car_Action((string)XML_DB.g_lis_BaseValue_S[79].sValue,(string)XML_DB.g_lis_BaseValue_S[80].sValue);
		Car_Action((string)XML_DB.g_lis_BaseValue_S[79].sValue,(string)XML_DB.g_lis_BaseValue_S[81].sValue);

		// car info overview
		CarDetail_Display_FULL();

		// car skin
		Car_Skin_Init();
	}

	public void image142_Click(iGUI.iGUIImage caller)
	{
		Car_Sel_Prev();
	}

	/// <summary>
	/// Finds the first object with the tag and switches every Renderer on it and under it, so the
	/// model stays active and only its drawing changes; the tag must exist, because a null target
	/// makes the next call throw.
	/// </summary>
	private  void Show_Car(string strTag,bool _bEnable)
	{
		GameObject target = GameObject.FindWithTag(strTag);

		Component[] arrRender = target.GetComponentsInChildren<Renderer>();
		foreach( Renderer r in arrRender )
			r.enabled = _bEnable;
	}

	/// <summary>
	/// Steps forward and clamps at the last car, disabling the forward arrows on arrival; e.g. with
	/// 5 cars, index 3 becomes 4, which is at least 4, so it stays 4 and the arrows go off.
	/// </summary>
	private void Car_Sel_Next()
	{
		XML_DB.SndEffect_Play(0);
		// hide
		string strTagName = (string)XML_DB.g_lis_BaseValue_S[78].sValue + (XML_DB.g_lis_GV_I[33].nValue);
		Show_Car(strTagName,false);

		XML_DB.g_lis_GV_I[33].nValue +=1;
		if((int)XML_DB.g_lis_GV_I[33].nValue >= XML_DB.lis_CarData.Count-1)
		{
			XML_DB.g_lis_GV_I[33].nValue = XML_DB.lis_CarData.Count-1;
			image143.setEnabled(false);
			image288.setEnabled(false);
		}

		intHorizontalSlider2.setValueSilent((int)XML_DB.g_lis_GV_I[33].nValue + 1);

		string strTagNameb = (string)XML_DB.g_lis_BaseValue_S[78].sValue + (XML_DB.g_lis_GV_I[33].nValue);
		Show_Car(strTagNameb,true);


		image142.setEnabled(true);
		image287.setEnabled(true);
		sel_car();
		Car_Action((string)XML_DB.g_lis_BaseValue_S[79].sValue,(string)XML_DB.g_lis_BaseValue_S[80].sValue);
		Car_Action((string)XML_DB.g_lis_BaseValue_S[79].sValue,(string)XML_DB.g_lis_BaseValue_S[81].sValue);

		// car info overview
		CarDetail_Display_FULL();

		// car skin
		Car_Skin_Init();
	}

	public void image143_Click(iGUI.iGUIImage caller)
	{
		Car_Sel_Next();
	}


	public void image177_Click(iGUI.iGUIImage caller) {
		// The link opened here is read from BaseValue_S[82].
		Application.OpenURL((string)XML_DB.g_lis_BaseValue_S[82].sValue);
	}
	
	public void image178_Click(iGUI.iGUIImage caller) {
		Application.OpenURL("https://social.example/pages/game-community");
	}

	/// <summary>
	/// Closes the rank input panel according to g_n_Rank_Input_Type from RankInputShow: type 0 sets
	/// flag GV_I[44] to 1 and saves, types 1 to 3 reactivate one container each and hide
	/// container19, and any other value reactivates all and hides it. Car and scene actions are
	/// refreshed, all containers are made non-passive, data is saved and the banner that
	/// RankInputShow hid is shown again.
	/// </summary>
	public void image188_Click(iGUI.iGUIImage caller)
	{
		XML_DB.SndEffect_Play(0);

		if(g_n_Rank_Input_Type==0)
		{
			XML_DB.g_lis_GV_I[44].nValue = 1;
			XML_DB.GV_Save();
		}
		else if(g_n_Rank_Input_Type==1)
		{
			container11.passive=false;
			container19.setEnabled(false);
		}
		else if(g_n_Rank_Input_Type==2)
		{
			container15.passive=false;
			container19.setEnabled(false);
		}
		else if(g_n_Rank_Input_Type==3)
		{
			container21.passive=false;
			container19.setEnabled(false);
		}
		else
		{
			Set_All_Container_Passive(false);
			container19.setEnabled(false);
		}
		Update_Label_moeny_now();
		Car_Action((string)XML_DB.g_lis_BaseValue_S[79].sValue,(string)XML_DB.g_lis_BaseValue_S[80].sValue);
		Car_Action((string)XML_DB.g_lis_BaseValue_S[79].sValue,(string)XML_DB.g_lis_BaseValue_S[81].sValue);
		Scene_Action((string)XML_DB.g_lis_BaseValue_S[79].sValue,(string)XML_DB.g_lis_BaseValue_S[80].sValue);
		Scene_Action((string)XML_DB.g_lis_BaseValue_S[79].sValue,(string)XML_DB.g_lis_BaseValue_S[81].sValue);
		Set_All_Container_Passive(false);

		XML_DB.GV_Save();

		cdo_adv_work.Act_Show_Banner();
	}

	public void image195_Click(iGUI.iGUIImage caller)
	{
		image201.setEnabled(false);
		image195.setEnabled(false);
	}
	
	/// <summary>
	/// Slides an image to the screen centre from one screen width to the side over 0.35 s; e.g.
	/// screen 1000 wide, image 200 wide and fDir 1 start it at x 1400 and end at x 400, while a
	/// negative fDir starts it on the left.
	/// </summary>
	private void ImageMove(iGUI.iGUIImage ImgA,float fDir)
	{
		Rect r = ImgA.getAbsoluteRect();
		Vector2 v1;
		v1.x = Screen.width/2; 	v1.y = Screen.height/2;								// center
		Vector2 v2;
		v2.x = r.x - Screen.width; 	v2.y = r.y;
		v2.x = (Screen.width - r.width)/2;	v2.y = (Screen.height - r.height)/2;
		Vector2 v3;
		v3.x = v2.x + Screen.width*fDir; 	v3.y = v2.y;
		
		ImgA.setEnabled(false);
		ImgA.setPosition(v3);
		ImgA.setEnabled(true);
		Rect r1 =  new Rect();
		r1.x = v3.x;	r1.y = v3.y;	r1.width = r.width;	r1.height = r.height;
		Rect r2 =  new Rect();
		r2.x = v2.x;	r2.y = v2.y;	r2.width = r.width;	r2.height = r.height;
		
		
		ImgA.moveTo(r1,r2,0.0f,0.35f);
	}


	/// <summary>
	/// Current seconds from DateTime.Now ticks plus the stored offset GV_LG[2], plus 28800 seconds,
	/// cast to int.
	/// </summary>
	private int Get_Server_Time()
	{
		long t_now = System.DateTime.Now.Ticks / System.TimeSpan.TicksPerSecond;
		long t = t_now + XML_DB.g_lis_GV_LG[2].lValue;
		
		//GMT 8 hrs
		return (int)t + 28800;
	}
	
	
	
	private void check_Daily_Time_Start()
	{
		int t_current = Get_Server_Time();
		// Rounds down to the start of the day in seconds, e.g. 100000 - 100000 % 86400 = 86400.
		int t_today = t_current - t_current % 86400;
		
		//if date changed, reset some values
		if( (int)XML_DB.g_lis_GV_I[32].nValue != t_today )
		{
			print("daily time reset");
			XML_DB.g_lis_GV_I[31].nValue = 0;
			XML_DB.g_lis_GV_I[26].nValue = 0;
			XML_DB.g_lis_GV_I[27].nValue = 0;
			XML_DB.g_lis_GV_I[28].nValue = 0;
			XML_DB.g_lis_GV_I[29].nValue = 0;
			XML_DB.g_lis_GV_I[30].nValue = 0;
			XML_DB.g_lis_GV_I[32].nValue = t_today;
			XML_DB.g_lis_GV_I[31].nValue = 0;
			XML_DB.g_lis_GV_I[41].nValue = 0;
			XML_DB.g_lis_GV_I[68].nValue = 0;
			XML_DB.g_lis_GV_I[46].nValue = 0;

			cdo_fb_work.Act_Logout();
			
			XML_DB.GV_Save();
		}
	}
	
	/// <summary>
	/// Returns early when root1 is disabled, g_n_ForceClose is 2 or the ranking is hidden;
	/// otherwise handles the interstitial countdown, the return from an interstitial, the
	/// interstitial becoming ready again, the return from a banner and a finished story post, in
	/// that order.
	/// </summary>
	private void Check_Admob_Click()
	{
		if(root1.enabled == false)	return;
		if(g_n_ForceClose == 2)	return;
		if(g_b_Hide_Ranking)	return;


		//--inter adv
		if(g_n_InterAdv_Stage == 2)
		{
			// Remaining wait of 30 seconds since GV_LG[0], the time stamped when the type 1 reward
			// is granted; e.g. after 12 s it is 18, shown as "0'18", and once below zero stage 3
			// reactivates button83.
			long t_stay_limit = 30 - (System.DateTime.Now.Ticks / System.TimeSpan.TicksPerSecond - XML_DB.g_lis_GV_LG[0].lValue);
			string strWaitTime = (t_stay_limit/60).ToString() + "'" + (t_stay_limit%60).ToString() ;
			if( container29.enabled)
				button83.label.text = strWaitTime + " " + XML_Get_ITEM_Text("button83",1); 

			if(t_stay_limit < 0)
			{
				g_n_InterAdv_Stage = 3;
				button83.passive = false;
				button83.label.text = XML_Get_ITEM_Text("button83",0);
			}
		}

		//--inter adv
		bool bInterAdHandle = false;
		if(XML_DB.g_n_PlatformID == 2)
		{
			// Platform 2 also treats InterPresentScreen == -1 as a return; both branches need
			// resume later than pause and the input panel hidden.
			if(cdo_adv_work.g_n_InterLeaveApp == 1 || cdo_adv_work.g_n_InterPresentScreen == -1)
			{
				if(cdo_adv_work.g_l_time_app_resume > cdo_adv_work.g_l_time_app_pause)
				{
					if(!container19.enabled)
					{
						bInterAdHandle = true;
					}
				}
			}		
		}
		else
		{
			if(cdo_adv_work.g_n_InterLeaveApp == 1)
			{
				if(cdo_adv_work.g_l_time_app_resume > cdo_adv_work.g_l_time_app_pause)
				{
					if(!container19.enabled)
					{
						bInterAdHandle = true;
					}
				}
			}
		}

		if(bInterAdHandle)
		{
			g_b_ADV_Trigger = true;

			// Both flags are cleared here so that one return is handled once.
			cdo_adv_work.g_n_InterLeaveApp = 0;
			cdo_adv_work.g_n_InterPresentScreen = 0;

			int sec = 15;

			cdo_adv_work.Act_Hide_Banner();

			// The app must have been away at least 15 timestamp units; e.g. pause 100 and resume
			// 120 gives 20, which grants the ad's effect, while resume 110 gives only the type 1
			// message and the banner.
			if(cdo_adv_work.g_l_time_app_resume - cdo_adv_work.g_l_time_app_pause >= sec)
			{
				// Type 1 is gated by valueAdd with BaseValue_I[11]; it adds BaseValue_I[10] to
				// three counters and BaseValue_I[11] to GV_I[36], stamps GV_LG[0] to start the 30
				// s countdown, and requests a gift upload.
				if(g_n_InterAdType == 1)
				{
					g_b_InterAdvDone = true;
					button83.passive = true;

					if(XML_DB.valueAdd((int)XML_DB.g_lis_BaseValue_I[11].nValue))
					{
						XML_DB.g_lis_GV_I[22].nValue += (int)XML_DB.g_lis_BaseValue_I[10].nValue;
						XML_DB.g_lis_GV_I[20].nValue += (int)XML_DB.g_lis_BaseValue_I[10].nValue;
						XML_DB.g_lis_GV_I[27].nValue += (int)XML_DB.g_lis_BaseValue_I[10].nValue;

						label128.setEnabled(true);
						label126.label.text = XML_Get_ITEM_Text("label126",2); 
						label126.setEnabled(true);
						button71.setEnabled(false);
						XML_DB.g_lis_GV_I[36].nValue += (int)XML_DB.g_lis_BaseValue_I[11].nValue;
						XML_DB.g_lis_GV_LG[0].lValue = (System.DateTime.Now.Ticks / System.TimeSpan.TicksPerSecond);
						g_n_Gift_UploadReq = 1;

						XML_DB.g_lis_GV_I[45].nValue+=1;//test count to server
						XML_DB.g_lis_GV_I[46].nValue+=1;//test count
						if(container33.enabled)
						{
							Car_Color_Action(0);
						}
						XML_DB.GV_Save();

						Update_Label_moeny_now();
					}
				}
				// Types 2, 3 and 5 clear a lock: the car at index GV_I[33], the scene at index
				// GV_I[51], or the car detail g_n_Car_Detail_Sel.
				if(g_n_InterAdType == 2)
				{
					// clear lock
					label227.label.text = XML_Get_ITEM_Text("label227",1); 
					button143.setEnabled(false);

					XML_DB.g_lis_Car[(int)XML_DB.g_lis_GV_I[33].nValue].EnB = 0;
					Car_Action((string)XML_DB.g_lis_BaseValue_S[79].sValue,(string)XML_DB.g_lis_BaseValue_S[80].sValue);
					Car_Action((string)XML_DB.g_lis_BaseValue_S[79].sValue,(string)XML_DB.g_lis_BaseValue_S[81].sValue);

					g_b_Adv_Click_Done = true;
				}
				if(g_n_InterAdType == 3)
				{
					// clear lock
					label227.label.text = XML_Get_ITEM_Text("label227",1); 
					button143.setEnabled(false);


					XML_DB.g_lis_Scene[(int)XML_DB.g_lis_GV_I[51].nValue].EnB = 0;
					Scene_Action((string)XML_DB.g_lis_BaseValue_S[79].sValue,(string)XML_DB.g_lis_BaseValue_S[80].sValue);
					Scene_Action((string)XML_DB.g_lis_BaseValue_S[79].sValue,(string)XML_DB.g_lis_BaseValue_S[81].sValue);

					g_b_Adv_Click_Done = true;
				}
				if(g_n_InterAdType == 5)
				{
					// clear lock
					label227.label.text = XML_Get_ITEM_Text("label227",1); 
					button143.setEnabled(false);

					CarDetail_Enable(g_n_Car_Detail_Sel);
					CarDetail_Display_Update(g_n_Car_Detail_Sel);
					g_b_Adv_Click_Done = true;
				}
			}
			else
			{
				if(g_n_InterAdType == 1)
				{
					label126.setEnabled(true);
					label126.label.text = XML_Get_ITEM_Text("label126",4);
					cdo_adv_work.Act_Show_Banner();
				}
			}

			cdo_adv_work.g_f_Time2ReloadInterAdv = 0.0f;
			cdo_adv_work.g_n_InterLeaveApp = 0;
			cdo_adv_work.g_n_InterPresentScreen = 0;
		}

		bInterAdHandle = false;
		// Ready-again check: nothing presenting, not away, and a reload timer of at least 3;
		// platform 2 also needs resume not later than pause. The resets below make it fire once.
		if(XML_DB.g_n_PlatformID == 2)
		{
			if(	cdo_adv_work.g_n_InterPresentScreen <= -1 &&
			   cdo_adv_work.g_n_InterLeaveApp < 1 &&
			   cdo_adv_work.g_f_Time2ReloadInterAdv >= 3.0f &&
			   cdo_adv_work.g_l_time_app_resume <= cdo_adv_work.g_l_time_app_pause)
			{
				bInterAdHandle = true;
			}
		}
		else
		{
			if(	cdo_adv_work.g_n_InterPresentScreen <= -1 &&
			   cdo_adv_work.g_n_InterLeaveApp < 1 &&
			   cdo_adv_work.g_f_Time2ReloadInterAdv >= 3.0f)
			{
				bInterAdHandle = true;
			}
		}

		if(bInterAdHandle)
		{
			g_b_ADV_Trigger = true;
			// Type 1 buttons are re-armed only if the reward was not already earned
			// (g_b_InterAdvDone).
			if(g_n_InterAdType==1 && !g_b_InterAdvDone)
			{
				label126.label.text = XML_Get_ITEM_Text("label126",7);
				button71.passive = false;
				button71.setEnabled(true);
				button83.passive = false;
			}
			cdo_adv_work.g_n_InterPresentScreen = 0;
			cdo_adv_work.g_f_Time2ReloadInterAdv = 0;
		}

		//--banner adv
		if(cdo_adv_work.g_n_BannerLeaveApp == 1)
		{
			if(!container19.enabled)	//no input panel showing
			{
				if(cdo_adv_work.g_l_time_app_resume > cdo_adv_work.g_l_time_app_pause)
				{
					// Set to 2 so that this banner return is processed only once.
					cdo_adv_work.g_n_BannerLeaveApp = 2;
					
					int sec = 10;
					
					// At least 10 units away adds 1 to three counters and opens the free-coin
					// input (type 4); shorter stays show the container24 message instead.
					if(cdo_adv_work.g_l_time_app_resume - cdo_adv_work.g_l_time_app_pause >= sec)
					{
						XML_DB.g_lis_GV_I[22].nValue +=1;
						XML_DB.g_lis_GV_I[20].nValue +=1;
						XML_DB.g_lis_GV_I[27].nValue +=1;
						
						if(container33.enabled)
						{
							Car_Color_Action(0);
						}
						
						cdo_adv_work.Act_Hide_Banner();
						XML_DB.GV_Save();
						
						RankInputShow(4);//free coin 
					}
					else
					{
						label115.label.text = XML_Get_ITEM_Text("LB_T_115",0);
						label116.label.text = XML_Get_ITEM_Text("LB_T_116",0);
						button60.label.text = XML_Get_ITEM_Text("button60",0);
						
						Set_All_Container_Passive(true);
						container24.passive = false;
						container24.setEnabled(true);
						
						container26.setEnabled(false);
					}
				}
			}
		}

		if(cdo_fb_work.g_n_storypost == 1)
		{
			// Moving from 1 to 2 counts the post once; GV_I[47] is later read by
			// Check_FB_Input_After_Battle.
			cdo_fb_work.g_n_storypost = 2;
			XML_DB.g_b_FrontFB_Sharing = true;

			button57.setEnabled(false);
			XML_DB.g_lis_GV_I[21].nValue +=1;
			XML_DB.g_lis_GV_I[28].nValue +=1;
			XML_DB.g_lis_GV_I[23].nValue +=1;
			XML_DB.g_lis_GV_I[47].nValue +=1;

			XML_DB.GV_Save();

			RankInputShow(5);
		}

	}

	/// <summary>
	/// Resets and saves data and posts both IDs and the version only when the IDs differ and the
	/// file ID holds at least one of the listed characters, so an empty file ID never triggers it.
	/// </summary>
	private void Check_Valid_File_UDID_2_Device_UDID(string _strFileUDID,string _strDeviceUDID,string _appVersion)
	{
		bool bHasString = false;
		if(_strFileUDID.Contains("a") || _strFileUDID.Contains("1") || _strFileUDID.Contains("f") || _strFileUDID.Contains("5") || _strFileUDID.Contains("8") || _strFileUDID.Contains("c"))
		{
			bHasString = true;
		}
		
		if(_strFileUDID != _strDeviceUDID && bHasString)
		{
			DataReset();
			XML_DB.GV_Save();
			StartCoroutine(Post_DeviceFileUDID(_strFileUDID,_strDeviceUDID,_appVersion));
		}
	}
	
	private void RankInputShow(int _type)
	{
		if(g_b_Hide_Ranking)	return;
		
		// Stored for image188_Click, which decides from it how to close the panel.
		g_n_Rank_Input_Type = _type;
		Update_Rank_Input_UI();
		Set_All_Container_Passive(true);
		container19.passive = false;
		container19.setEnabled(true);
		container26.setEnabled(false);
		
		
		cdo_adv_work.Act_Hide_Banner();
	}

	private void Check_FB_Input_After_Battle()
	{
		if(g_b_Hide_Ranking)	return;

		if(XML_DB.g_lis_GV_I[49].nValue==0)
		{
			if(!container19.enabled)
			{
				if(g_bCheck_FBNew)
				{
					// The flag is cleared before the count check, so each setting gives one check;
					// the count is zeroed after the panel opens.
					g_bCheck_FBNew = false;
					if(XML_DB.g_lis_GV_I[47].nValue>0)
					{
						RankInputShow(5);
						XML_DB.g_lis_GV_I[47].nValue = 0;
						XML_DB.GV_Save();
					}
					
				}
			}
		}

		// Set to 10 only when it is 0, leaving any running value alone.
		if(g_nCheck_Run == 0)
			g_nCheck_Run = 10;
	}

	/// <summary>
	/// Runs once for each g_bReqGameInit request; it clears the first-time daily flag when more
	/// than 86400 s have passed since GV_LG[3], and starts Post_GameInit at most once per
	/// XML_DB.g_bPost_GameInit.
	/// </summary>
	private void Check_UDID()
	{
		if(g_bReqGameInit)
		{
			g_bReqGameInit = false;

			long t_current = System.DateTime.Now.Ticks / System.TimeSpan.TicksPerSecond;
			if(t_current > XML_DB.g_lis_GV_LG[3].lValue + 86400)
			{
				g_b_DailyRewardFirstTime = false;
			}

			if(!XML_DB.g_bPost_GameInit)
			{
				XML_DB.g_bPost_GameInit = true;
				StartCoroutine(Post_GameInit());
			}
		}
	}

	private void SetImage_Color()
	{
		for(int i = 0;i<XML_DB.g_lis_cardetail.Count;i++)
		{
			if((int)XML_DB.g_lis_cardetail[i].nT == 0)
			{
				int colorIndex = (int)XML_DB.g_lis_cardetail[i].nLv;
				
				// Entries whose level falls outside g_lis_igui_Color are skipped.
				if(colorIndex >= 0 && colorIndex < g_lis_igui_Color.Count)
				{
					// Content is split on "_" into three numbers, each divided by 256; e.g. 128
					// gives 0.5. Fewer than three parts or a non-numeric part throws.
					string[] tmpColor = ((string)XML_DB.g_lis_cardetail[i].strContent).Split('_');
					Color tmepCol;
					tmepCol.a = 1.0f;
					tmepCol.r = float.Parse(tmpColor[0])/256.0f;
					tmepCol.g = float.Parse(tmpColor[1])/256.0f;
					tmepCol.b = float.Parse(tmpColor[2])/256.0f;
					
					g_lis_igui_Color[colorIndex].setColor(tmepCol);
				}
			}
		}
	}

	private void Cam_Activity()
	{
		// Off the car page the camera is always on; on it, the camera is off while any touch lies
		// inside scrollView3.
		if(!container33.enabled)// if not in my car page
		{
			g_RTSCam.enabled = true;
		}
		else
		{
			Vector2 v2;
			bool bInside = false;
			
			foreach(Touch _touch in Input.touches)
			{
				v2 = _touch.position;
				// Touch y counts from the bottom and the GUI rect from the top; e.g. on an
				// 800-pixel-high screen a touch at y 100 becomes 700.
				v2.y = Screen.height-v2.y;
				
				if(scrollView3.rect.Contains(v2))
				{
					bInside = true;
				}
			}
			if(bInside)
			{
				g_RTSCam.enabled = false;
			}
			else
			{
				g_RTSCam.enabled = true;
			}
		}
		
	}

}
