/*
 * Runs the race screen: each frame it waits for both data stores to load, builds the cars and HUD
 * once, then drives the meters and minimap, the start countdown, the live race display, the end
 * check and the pending share, purchase and ad checks. The countdown stage in
 * g_nBattleStartCountDownStage is the shared switch. Race_CountDown moves it from 0 to 2, the race
 * block in Update runs only at 2, and Check_Race_End moves it to 3 before Show_Result ranks the
 * cars and pays the prize. Create_Cars spawns cars into the parallel slot arrays gobjs_Car and
 * g_list_scp_Player, with slot 0 always the player's. The rest of the code reaches that car
 * through g_scpt_PlayerAI and compares cars through Race_Progress.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using iGUI;
using cdo_fb_work = welvitra_fb_work;

// Main part of the race HUD: element fields, Update (race start, checks, result) and the helpers the other parts call.
public partial class iGUICode_SS0_0 : MonoBehaviour {
    [HideInInspector] public iGUIButton button1;
    [HideInInspector] public iGUIButton button2;
    [HideInInspector] public iGUIButton button3;
    [HideInInspector] public iGUIButton button4;
    [HideInInspector] public iGUIButton button5;
    [HideInInspector] public iGUIButton button6;
    [HideInInspector] public iGUIButton button7;
    [HideInInspector] public iGUIButton button8;
    [HideInInspector] public iGUIButton button9;
    [HideInInspector] public iGUIButton button10;
    [HideInInspector] public iGUIButton button11;
    [HideInInspector] public iGUIButton button12;
    [HideInInspector] public iGUIButton button13;
    [HideInInspector] public iGUIButton button14;
    [HideInInspector] public iGUIButton button15;
    [HideInInspector] public iGUIButton button16;
    [HideInInspector] public iGUIButton button17;
    [HideInInspector] public iGUIButton button18;
    [HideInInspector] public iGUIButton button19;
    [HideInInspector] public iGUIButton button20;
    [HideInInspector] public iGUIButton button21;
    [HideInInspector] public iGUIButton button22;
    [HideInInspector] public iGUIButton button28;
    [HideInInspector] public iGUIButton button29;
    [HideInInspector] public iGUIButton button30;
    [HideInInspector] public iGUIButton button31;
    [HideInInspector] public iGUILabel label1;
    [HideInInspector] public iGUILabel label2;
    [HideInInspector] public iGUILabel label3;
    [HideInInspector] public iGUILabel label4;
    [HideInInspector] public iGUILabel label5;
    [HideInInspector] public iGUILabel label6;
    [HideInInspector] public iGUILabel label7;
    [HideInInspector] public iGUILabel label8;
    [HideInInspector] public iGUILabel label9;
    [HideInInspector] public iGUILabel label10;
    [HideInInspector] public iGUILabel label11;
    [HideInInspector] public iGUILabel label12;
    [HideInInspector] public iGUILabel label13;
    [HideInInspector] public iGUILabel label14;
    [HideInInspector] public iGUILabel label15;
    [HideInInspector] public iGUILabel label16;
    [HideInInspector] public iGUILabel label17;
    [HideInInspector] public iGUILabel label18;
    [HideInInspector] public iGUILabel label19;
    [HideInInspector] public iGUILabel label20;
    [HideInInspector] public iGUILabel label21;
    [HideInInspector] public iGUILabel label22;
    [HideInInspector] public iGUILabel label23;
    [HideInInspector] public iGUILabel label24;
    [HideInInspector] public iGUILabel label25;
    [HideInInspector] public iGUILabel label26;
    [HideInInspector] public iGUILabel label27;
    [HideInInspector] public iGUILabel label29;
    [HideInInspector] public iGUILabel label30;
    [HideInInspector] public iGUILabel label31;
    [HideInInspector] public iGUILabel label32;
    [HideInInspector] public iGUILabel label39;
    [HideInInspector] public iGUILabel label40;
    [HideInInspector] public iGUILabel label41;
    [HideInInspector] public iGUILabel label42;
    [HideInInspector] public iGUILabel label43;
    [HideInInspector] public iGUILabel label44;
    [HideInInspector] public iGUILabel label45;
    [HideInInspector] public iGUILabel label46;
    [HideInInspector] public iGUILabel label47;
    [HideInInspector] public iGUILabel label48;
    [HideInInspector] public iGUILabel label49;
    [HideInInspector] public iGUILabel label50;
    [HideInInspector] public iGUILabel label51;
    [HideInInspector] public iGUILabel label52;
    [HideInInspector] public iGUILabel label53;
    [HideInInspector] public iGUILabel label54;
    [HideInInspector] public iGUILabel label55;
    [HideInInspector] public iGUILabel label56;
    [HideInInspector] public iGUILabel label57;
    [HideInInspector] public iGUILabel label58;
    [HideInInspector] public iGUILabel label59;
    [HideInInspector] public iGUILabel label60;
    [HideInInspector] public iGUILabel label61;
    [HideInInspector] public iGUILabel label62;
    [HideInInspector] public iGUILabel label63;
    [HideInInspector] public iGUILabel label64;
    [HideInInspector] public iGUILabel label65;
    [HideInInspector] public iGUILabel label66;
    [HideInInspector] public iGUILabel label67;
    [HideInInspector] public iGUILabel label68;
    [HideInInspector] public iGUIImage image6;
    [HideInInspector] public iGUIImage image13;
    [HideInInspector] public iGUIImage image14;
    [HideInInspector] public iGUIImage image15;
    [HideInInspector] public iGUIImage image16;
    [HideInInspector] public iGUIImage image17;
    [HideInInspector] public iGUIImage image18;
    [HideInInspector] public iGUIImage image19;
    [HideInInspector] public iGUIImage image20;
    [HideInInspector] public iGUIImage image21;
    [HideInInspector] public iGUIImage image23;
    [HideInInspector] public iGUIImage image27;
    [HideInInspector] public iGUIImage image32;
    [HideInInspector] public iGUIImage image33;
    [HideInInspector] public iGUIImage image35;
    [HideInInspector] public iGUIImage image38;
    [HideInInspector] public iGUIImage image44;
    [HideInInspector] public iGUIImage image54;
    [HideInInspector] public iGUIImage image60;
    [HideInInspector] public iGUIImage image61;
    [HideInInspector] public iGUIImage image62;
    [HideInInspector] public iGUIImage image63;
    [HideInInspector] public iGUIImage image64;
    [HideInInspector] public iGUIImage image65;
    [HideInInspector] public iGUIImage image67;
    [HideInInspector] public iGUIImage image68;
    [HideInInspector] public iGUIImage image69;
    [HideInInspector] public iGUIImage image70;
    [HideInInspector] public iGUIImage image71;
    [HideInInspector] public iGUIImage image72;
    [HideInInspector] public iGUIImage image79;
    [HideInInspector] public iGUIImage image81;
    [HideInInspector] public iGUIImage image82;
    [HideInInspector] public iGUIImage image83;
    [HideInInspector] public iGUIImage image84;
    [HideInInspector] public iGUIImage image85;
    [HideInInspector] public iGUIImage image86;
    [HideInInspector] public iGUIContainer container1;
    [HideInInspector] public iGUIContainer container2;
    [HideInInspector] public iGUIContainer container3;
    [HideInInspector] public iGUIContainer container4;
    [HideInInspector] public iGUIContainer container5;
    [HideInInspector] public iGUIContainer container6;
    [HideInInspector] public iGUIContainer container7;
    [HideInInspector] public iGUIContainer container8;
    [HideInInspector] public iGUIProgressBar progressBar1;
    [HideInInspector] public iGUIRoot root1;

    public AudioSource bgmMusic;
    public int g_nTotalCar = 4;                 // cars in a lap race (modes 1, 10); Create_Cars sets it for the other modes
    /// <summary>
    /// Laps each car is given in lap modes; Create_One_Car gives distance modes 2 and 3 a count of
    /// 99 instead, so their end comes from the target distance.
    /// </summary>
    public int g_nRace_TotalLap = 3;

    /// <summary>
    /// Every label and button whose text Language_Update refreshes from the language table by
    /// element name.
    /// </summary>
    List<iGUILabel> g_lis_igui_lbl;
    List<iGUIButton> g_lis_igui_btn;
    List<clsLang> g_lis_Lang;
    List<clsGGSGUIItems> g_lis_GGSGUIItems;
    /// <summary>
    /// Rows of the result table in finishing order; Show_Result fills at most as many rows as this
    /// list holds, so extra cars get no row.
    /// </summary>
    List<clsResultGUIItems> g_lis_ResultGUIItems;
    /// <summary>
    /// Car slots, slot 0 the player's; its length is the upper bound Create_Cars clamps g_nTotalCar
    /// to, and g_list_scp_Player is indexed in step with it.
    /// </summary>
    GameObject[] gobjs_Car;
    RCKit2[] g_list_scp_Player;
    /// <summary>
    /// The player's car script (slot 0); Update skips the whole race block while it is missing.
    /// </summary>
    RCKit2 g_scpt_PlayerAI;
    Rigidbody myRigidbody;
    Texture2D tex_ScreenCapture;
    /// <summary>
    /// File name under Application.persistentDataPath that Publish_Image_On_Facebook reads back as
    /// the image to post.
    /// </summary>
    string screenshotFilename = "ScreenShot.png";

    /// <summary>
    /// True until InitPlaySet has run once, so the one-time setup in Update happens on the first
    /// frame after loading finishes.
    /// </summary>
    bool g_nInitPlay = true;
    bool g_b_Monitor_Speed_Start = false;
    int g_n_CPU_CAR_Speed = -1;
    int g_nCarSel, g_nAntiSlipOut, g_nTg_Dist, g_nTg_Award, g_nPopUpMenuStage;
    int g_nBattleStartCountDownStage = 0;      // 0 wait, 1 counting, 2 racing, 3 result shown; 20 (mode 10) starts at once
    /// <summary>
    /// Seconds left in the start countdown; Race_CountDown resets it to 3 on entering stage 1.
    /// </summary>
    float g_f_CountDown = 3f;
    int g_n_1dollarItemType, g_n_InterstitLoadStage;
    int g_n_Facebook_Stage, g_n_Facebook_logon_status, g_nFB_Share_Status, g_n_FB_Fail_Post_Count;
    int g_n_Start_Screen_Capture, g_nScreenCapture_TimeCount, g_nWaitDot;
    float g_f_Anim_Opacity, g_f_CapturingTime, g_f_FB_ShareDone_Opacity, g_f_Open_FadeOutRate, g_f_WaitTimeShowPreview;
    /// <summary>
    /// Minimap origin and scale, written by Update_Image_PosMap; the ratios start at 1 so the
    /// markers have a scale before the map has been fitted.
    /// </summary>
    float g_fMap_Mid_X, g_fMap_Mid_Y, g_fMap_Mid_X_Ratio = 1f, g_fMap_Mid_Y_Ratio = 1f;
    float RPMNeedleRotation, KMHNeedleRotation, smoothedNeedleRotation;

    /// <summary>
    /// The call order matters: Race_CountDown runs before the race block, so the frame in which the
    /// countdown ends already shows the race display and checks for the end.
    /// </summary>
    void Update() {
        // Nothing runs, not even the purchase and ad checks below, until both the XML data and the
        // battle data report loaded.
        if (!XML_DB.g_bLoad_Done || !gDat_Battle.g_bLoad_Done) return;
        if (g_nInitPlay) {
            InitG();
            InitPlaySet();              // creates the cars, clears g_nInitPlay
            Items_Display();
        }
        Meter_update();
        MapPos_update();
        MapPos_update_Multi();
        Race_CountDown();
        // Only while racing (stage 2): once Check_Race_End moves the stage to 3, the display, the
        // CPU speed monitor and the end check stop, so the result is shown and paid only once.
        if (g_nBattleStartCountDownStage == 2 && g_scpt_PlayerAI) {
            Race_Display();
            // The CPU speed monitor gets the player's current place; it is skipped for a lone car
            // and in the online modes.
            if (g_nTotalCar > 1 && !Is_Online()) Monitor_CPU_Car_Speed(Player_Rank());
            Check_Race_End();
        }
        Check_FB_Share();
        ResultMenu_Anim_Capture();
        Check_IAB_Done();
        Check_IAP_AMZ_Done();
        Check_IAP_IOS_Done();
        Check_Admob_Click();
    }

    private bool Is_Online() {
        // Modes 15, 20 and 25 are the online modes; Create_Cars and Create_Cars_Mode15 use this to
        // decide how many cars are built locally.
        int nMode = (int)XML_DB.g_lis_GV_I[50].nValue;
        return nMode == 15 || nMode == 20 || nMode == 25;
    }

    private string XML_Get_ITEM_Text(string strItem, int nIndex) {
        return XML_DB.Get_Lang(strItem, nIndex);
    }

    //////////////////////////////////////////// RACE ////////////////////////////////////////////
    private void Race_CountDown() {
        // Stage 0 is entered only once: it switches to counting from 3 and shows the countdown
        // label. Stages 2 and 3 leave at once through the else branch; stage 20 skips the count
        // and starts the race directly.
        if (g_nBattleStartCountDownStage == 0) {
            g_nBattleStartCountDownStage = 1;
            g_f_CountDown = 3f;
            label61.setEnabled(true);
        }
        if (g_nBattleStartCountDownStage == 1) {
            // The label rounds up, so it shows 3 while more than 2 seconds remain, then 2 and 1;
            // after subtracting this frame's time the method returns while time is left.
            label61.label.text = Mathf.CeilToInt(g_f_CountDown).ToString();
            g_f_CountDown -= Time.deltaTime;
            if (g_f_CountDown > 0f) return;
        }
        else if (g_nBattleStartCountDownStage != 20) return;

        // Reached when the count has run out or in stage 20: hide the number, move to racing, and
        // release every created car with RunStart(1) and the follow camera at the same moment.
        label61.setEnabled(false);
        g_nBattleStartCountDownStage = 2;
        for (int i = 0; i < gobjs_Car.Length; i++)
            if (g_list_scp_Player[i]) g_list_scp_Player[i].RunStart(1);
        camfollow.g_b_RunAllow = true;
    }

    // Distance run: sum of the passed waypoint legs plus the part of the current leg.
    private float Race_Progress(RCKit2 scp) {
        return scp.g_Race_fAccDistance + scp.g_Race_fRunLength;
    }

    // 1 = leading.
    private int Player_Rank() {
        // Counts the other cars strictly ahead by Race_Progress, so a tie does not lower the
        // player's place. With four cars and two of them further along, the result is 3.
        int nRank = 1;
        for (int i = 0; i < g_nTotalCar; i++)
            if (g_list_scp_Player[i] && g_list_scp_Player[i] != g_scpt_PlayerAI && Race_Progress(g_list_scp_Player[i]) > Race_Progress(g_scpt_PlayerAI)) nRank++;
        return nRank;
    }

    private void Race_Display() {
        // Mode 1 shows the current lap over the total on label18; modes 2 and 3 show the whole
        // metres run against the target on label17, and mode 2 also shows the armour on
        // progressBar1.
        int nMode = (int)XML_DB.g_lis_GV_I[50].nValue;
        if (nMode == 1)
            label18.label.text = XML_Get_ITEM_Text("LB_T_18", 0) + " " + g_scpt_PlayerAI.g_nCircle + "/" + g_scpt_PlayerAI.g_nRace_TotalCircle;
        else if (nMode == 2 || nMode == 3)
            label17.label.text = XML_Get_ITEM_Text("LB_T_18", 2) + " " + (int)Race_Progress(g_scpt_PlayerAI) + " / " + g_nTg_Dist;
        if (nMode == 2) progressBar1.value = g_scpt_PlayerAI.g_nArmorDefend;
    }

    // The player's race is over when the car stops running (laps done, armour gone), or in modes 2 and 3 at the target distance.
    private void Check_Race_End() {
        int nMode = (int)XML_DB.g_lis_GV_I[50].nValue;
        // A car that has stopped running ends the race in every mode; in modes 2 and 3, reaching
        // g_nTg_Dist ends it too, even while the car still runs.
        bool bEnd = !g_scpt_PlayerAI.g_bRun;
        if ((nMode == 2 || nMode == 3) && Race_Progress(g_scpt_PlayerAI) >= g_nTg_Dist) bEnd = true;
        if (!bEnd) return;

        // Stage 3 is set first so that Update's race block no longer runs and this end is handled
        // once.
        g_nBattleStartCountDownStage = 3;
        g_scpt_PlayerAI.g_bRun = false;
        g_scpt_PlayerAI.RunStart(2);            // the car drives on by itself behind the result screen
        Show_Result(nMode);
    }

    private void Show_Result(int nMode) {
        // Opens the result panel, then fills the table and pays the prize.
        container2.setEnabled(true);

        // Lap races: finished cars by race time, then the others by distance. Distance modes: by distance.
        bool bByTime = nMode != 2 && nMode != 3;
        // Only cars that exist are ranked; online this is the player's car plus whichever slots
        // were filled.
        List<RCKit2> lis = new List<RCKit2>();
        for (int i = 0; i < g_nTotalCar; i++)
            if (g_list_scp_Player[i]) lis.Add(g_list_scp_Player[i]);
        // In lap races a car that no longer runs has finished and sorts before any car still
        // running. Finished cars are ordered by the lower race time and everything else by the
        // longer distance. Example: A finished in 95.2 s, B in 101 s and C still running at 800 m
        // gives A, B, C.
        lis.Sort(delegate(RCKit2 a, RCKit2 b) {
            if (bByTime && a.g_bRun != b.g_bRun) return a.g_bRun ? 1 : -1;
            if (bByTime && !a.g_bRun) return a.g_faccRaceTime.CompareTo(b.g_faccRaceTime);
            return Race_Progress(b).CompareTo(Race_Progress(a));
        });

        // Stops at whichever is shorter, the ranked cars or the prepared result rows.
        for (int i = 0; i < lis.Count && i < g_lis_ResultGUIItems.Count; i++) {
            clsResultGUIItems item = g_lis_ResultGUIItems[i];
            float t = lis[i].g_faccRaceTime;
            item.strParticiptant = lis[i].g_str_DriverName;
            item.fRacLength = Race_Progress(lis[i]);
            item.img_Pic.setEnabled(true);
            item.lblName.label.text = (i + 1) + ". " + item.strParticiptant;
            // Minutes and seconds come from the accumulated race time: 95.25 s gives 95 / 60 = 1
            // and 95.25 % 60 = 35.25, shown as 01:35.25.
            item.lblScore.label.text = lis[i].g_bRun ? "" : ((int)t / 60).ToString("00") + ":" + (t % 60f).ToString("00.00");     // no finish time yet
        }

        // Prize, paid once (the stage is now 3): mode 2 at the target distance, mode 3 for winning at it,
        // lap races the award of PrizeType1 divided by the rank.
        int nRank = lis.IndexOf(g_scpt_PlayerAI) + 1;
        // The player's place comes from the sorted list, counted from 1; bTarget checks the same
        // target distance Check_Race_End uses.
        bool bTarget = Race_Progress(g_scpt_PlayerAI) >= g_nTg_Dist;
        int nPrize = 0;
        if (nMode == 2 && bTarget) nPrize = g_nTg_Award;
        else if (nMode == 3 && bTarget && nRank == 1) nPrize = g_nTg_Award;
        else if (nMode == 1 || nMode == 10) {
            // PrizeType1 of the current scene is split on underscores and its second part is read
            // as the award. A value such as x_1000 gives 1000 for first place, 500 for second and
            // 333 for third, since the division is on integers.
            string[] sSetting = XML_DB.g_lis_Scene[gDat_Battle.g_s_nSceneID].PrizeType1.Split('_');
            nPrize = int.Parse(sSetting[1]) / nRank;
        }
        // Only a positive prize is added to the player's value.
        if (nPrize > 0) XML_DB.valueAdd(nPrize);
        Save_Weapon();
    }

    //////////////////////////////////////////// CARS ////////////////////////////////////////////
    private void Create_Cars() {
        // Chooses the car count from the mode, spawns the local cars, equips the player's car with
        // its extra stock and points every follow camera at it. Mode 2 races alone, mode 3 against
        // one car, and online modes get one car per room member in use.
        int nMode = (int)XML_DB.g_lis_GV_I[50].nValue;
        if (nMode == 2) g_nTotalCar = 1;
        else if (nMode == 3) g_nTotalCar = 2;
        else if (Is_Online()) {
            g_nTotalCar = 0;                    // the room's members, the player's own entry among them
            foreach (NetCoreWork.clsRoomMember m in NetCoreWork.g_lis_RoomMemeber)
                if (m.bUse) g_nTotalCar++;
        }
        // Keeps at least one car and no more cars than slots: six room members with four slots
        // give four cars.
        g_nTotalCar = Mathf.Clamp(g_nTotalCar, 1, gobjs_Car.Length);

        int nPlayerCar = (int)XML_DB.g_lis_GV_I[33].nValue;
        // Online, only the player's car is made here; the other members' cars come from
        // Create_Cars_Mode15. Offline every car is made, each with the next car model after the
        // player's, wrapping round. With six models and the player on model 5, slots 0 to 3 get
        // models 5, 0, 1 and 2.
        int nLocal = Is_Online() ? 1 : g_nTotalCar;
        for (int i = 0; i < nLocal; i++)
            Create_One_Car(i, (nPlayerCar + i) % XML_DB.g_lis_Car.Count, i == 0);

        // Slot 0 was created as the player's, so its script becomes the one the HUD reads and the
        // weapon buttons drive.
        g_scpt_PlayerAI = g_list_scp_Player[0];
        g_scpt_PlayerAI.g_nItem_Missile_AIR = XML_DB.g_lis_GV_I[5].nValue;
        g_scpt_PlayerAI.g_nItem_Missile_ZEUS = XML_DB.g_lis_GV_I[6].nValue;
        g_scpt_PlayerAI.g_nItem_Gun_S = XML_DB.g_lis_GV_I[10].nValue;

        // Every camfollow in the scene follows the player's car.
        camfollow[] arrCam = FindObjectsOfType(typeof(camfollow)) as camfollow[];
        foreach (camfollow cam in arrCam) cam.target = gobjs_Car[0].transform;
    }

    // The room's first entry is the player's own and holds the player's car; each other member in use gets a car.
    private void Create_Cars_Mode15() {
        // Does nothing offline or with an empty room.
        if (!Is_Online() || NetCoreWork.g_lis_RoomMemeber.Count == 0) return;
        NetCoreWork.g_lis_RoomMemeber[0].g_obj = gobjs_Car[0];
        int nSlot = 1;
        // Member 0 is skipped, and the loop stops once the car count from Create_Cars is reached,
        // so members beyond it get no car; unused entries take no slot.
        for (int i = 1; i < NetCoreWork.g_lis_RoomMemeber.Count && nSlot < g_nTotalCar; i++) {
            NetCoreWork.clsRoomMember m = NetCoreWork.g_lis_RoomMemeber[i];
            if (!m.bUse) continue;
            RCKit2 scp = Create_One_Car(nSlot, ((int)XML_DB.g_lis_GV_I[33].nValue + nSlot) % XML_DB.g_lis_Car.Count, false);
            // The remote driver's name is built from the member's ID.
            scp.g_str_DriverName = "P" + m.nID;
            // Stays at its start until the first network state arrives.
            scp.g_Net_v3_Target_Pos = scp.transform.position;
            scp.g_Net_qua_Target_Rot = scp.transform.rotation;
            // The member entry keeps the car object it owns.
            m.g_obj = scp.gameObject;
            nSlot++;
        }
    }

    // Slot 0 is the player's. Two abreast behind waypoint 0, facing along the race direction.
    private RCKit2 Create_One_Car(int nSlot, int nCar, bool bPlayer) {
        // Places, configures and registers one car. Its grid position comes from the first
        // waypoints and the race direction, and its levels and items come from the car data and
        // the saved values.
        List<gDat_Battle.clsWayPoint> wp = gDat_Battle.lis_WayPoint;
        // Forward runs from waypoint 0 towards waypoint 1 on a clockwise track, or towards the
        // last waypoint otherwise, flattened onto the ground plane.
        Vector3 v3Fwd = wp[gDat_Battle.g_st_bClockWise ? 1 : wp.Count - 1].v3Centre - wp[0].v3Centre;
        v3Fwd.y = 0f;
        v3Fwd = v3Fwd.normalized;
        // The horizontal perpendicular to the right of forward: forward (0, 0, 1) gives (1, 0, 0).
        Vector3 v3Right = new Vector3(v3Fwd.z, 0f, -v3Fwd.x);
        // Cars stand in rows of two, 8 units apart, starting 6 units behind waypoint 0; even slots
        // stand 2.5 to the left and odd ones 2.5 to the right. Slot 0 is 6 back on the left, slot
        // 1 is 6 back on the right, and slot 2 is 14 back on the left.
        Vector3 v3Pos = wp[0].v3Centre - v3Fwd * (6f + 8f * (nSlot / 2)) + v3Right * (nSlot % 2 == 0 ? -2.5f : 2.5f);

        // The prefab is chosen by model index, so each model index needs a matching Car_ prefab in
        // Resources/PreFabCar.
        GameObject gobj = Instantiate(Resources.Load("PreFabCar/Car_" + nCar, typeof(GameObject)), v3Pos, Quaternion.LookRotation(v3Fwd)) as GameObject;
        RCKit2 scp = gobj.GetComponent<RCKit2>();
        XML_DB.clsCarData cd = XML_DB.lis_CarData[nCar];

        scp.g_bPlayerControl = bPlayer;
        scp.g_nCurID = nSlot;
        scp.g_n_Car_StartID = nSlot;
        scp.g_nTotalCar = g_nTotalCar;
        scp.g_nGameMode = (int)XML_DB.g_lis_GV_I[50].nValue;
        scp.g_bClockWise = gDat_Battle.g_st_bClockWise;
        scp.g_nRace_TotalCircle = (scp.g_nGameMode == 2 || scp.g_nGameMode == 3) ? 99 : g_nRace_TotalLap;     // distance modes end at the target
        scp.g_str_DriverName = bPlayer ? XML_Get_ITEM_Text("DriverName", 0) : XML_Get_ITEM_Text("DriverName", 1) + " " + nSlot;
        // Armour starts full: current and maximum both equal the car's life.
        scp.g_nArmorDefend = scp.g_nArmorDefendMax = scp.g_nLife;

        scp.g_n_Car_Sel = nCar;
        scp.g_n_CS0_Color = cd.nColor;
        scp.g_n_CS1_Engine = cd.nCS1_Engine;
        scp.g_n_CS2_Turbo = cd.nCS2_Turbo;
        scp.g_n_CS3_Gear = cd.nCS3_Gear;
        scp.g_n_CS4_Wheel = cd.nCS4_Wheel;
        scp.g_n_CS6_susp = cd.nCS6_susp;
        scp.g_nWD_L_Launcher = cd.nWD_L_Launcher;
        // The car reads missile rows (1, 0, G), (1, 0, A) and (1, 1, Z): the levels of shop rows 0 (SRKM_Ground) and 1 (SRKM_Sky).
        scp.g_nWD_L_Rocket_G = cd.nWD_L_Rocket_SRKM_Ground;
        scp.g_nWD_L_Rocket_A = cd.nWD_L_Rocket_SRKM_Ground;
        scp.g_nWD_L_Rocket_Z = cd.nWD_L_Rocket_SRKM_Sky;
        scp.g_nWD_L_Gun = cd.nWD_L_Gun;
        scp.g_nWD_L_Mine = cd.nWD_L_Mine;
        // The player's car starts with the player's stock of items (and gets AIR, ZEUS and Gun S in Create_Cars), the others with a new game's.
        List<XML_DB.clsBaseIntValue> lisItem = bPlayer ? XML_DB.g_lis_GV_I : XML_DB.g_lis_GV_I_New;
        scp.g_nItem_Gun = lisItem[1].nValue;
        scp.g_nItem_Speed = lisItem[2].nValue;
        scp.g_nItem_Missile = lisItem[3].nValue;
        scp.g_nItem_Mine = lisItem[4].nValue;
        scp.g_nItem_Shield = lisItem[7].nValue;
        // Called after all the levels and items are set.
        scp.Update_Inside_Property();
        gDat_Battle.g_lis_gameobj.Add(gobj);    // the guns' target list

        // Cars beyond the slot arrays are still spawned and returned, but they are not stored.
        if (nSlot < gobjs_Car.Length) {
            gobjs_Car[nSlot] = gobj;
            g_list_scp_Player[nSlot] = scp;
        }
        return scp;
    }

    //////////////////////////////////////////// HUD ////////////////////////////////////////////
    // Fits the waypoints' extent into the minimap image6 (MapPos_update mirrors x: marker x = mid - x * ratio).
    private void Update_Image_PosMap() {
        // Takes the bounding box of the waypoint centres in x and z, and one scale that fits both
        // extents into image6 while keeping the track's proportions. An extent below 1 is treated
        // as 1, so a degenerate track does not divide by zero.
        List<gDat_Battle.clsWayPoint> wp = gDat_Battle.lis_WayPoint;
        float fMinX = wp[0].v3Centre.x, fMaxX = fMinX, fMinZ = wp[0].v3Centre.z, fMaxZ = fMinZ;
        foreach (gDat_Battle.clsWayPoint w in wp) {
            fMinX = Mathf.Min(fMinX, w.v3Centre.x); fMaxX = Mathf.Max(fMaxX, w.v3Centre.x);
            fMinZ = Mathf.Min(fMinZ, w.v3Centre.z); fMaxZ = Mathf.Max(fMaxZ, w.v3Centre.z);
        }
        Rect r = image6.getAbsoluteRect();
        float fScale = Mathf.Min(r.width / Mathf.Max(1f, fMaxX - fMinX), r.height / Mathf.Max(1f, fMaxZ - fMinZ));
        g_fMap_Mid_X_Ratio = fScale;
        g_fMap_Mid_Y_Ratio = fScale;
        // The mid point puts the track's centre on the image centre. Example: image at (0, 0) of
        // 200 by 100, x from -50 to 150 and z from 0 to 50. The scale is min(200/200, 100/50) = 1,
        // mid X = 100 + 50 = 150, and a point at x = 50 maps to 150 - 50 = 100, the centre.
        g_fMap_Mid_X = r.x + r.width / 2 + (fMinX + fMaxX) / 2 * fScale;
        g_fMap_Mid_Y = r.y + r.height / 2 - (fMinZ + fMaxZ) / 2 * fScale;
    }

    private void Language_Update() {
        // Each element's text is looked up by its own name at index 0; an empty result leaves the
        // current text in place, so elements without an entry keep their designed text.
        foreach (iGUILabel lbl in g_lis_igui_lbl) {
            string s = XML_Get_ITEM_Text(lbl.name, 0);
            if (!string.IsNullOrEmpty(s)) lbl.label.text = s;
        }
        foreach (iGUIButton btn in g_lis_igui_btn) {
            string s = XML_Get_ITEM_Text(btn.name, btn == button31 ? (int)XML_DB.g_lis_GV_I[55].nValue : 0);     // the shadow toggle shows its setting
            if (!string.IsNullOrEmpty(s)) btn.label.text = s;
        }
    }

    // Control setting GV_I[12]: 0 touch, 1 tilt, 2 MOGA pad.
    private void Update_Direct_Button_Change() {
        button21.label.text = XML_Get_ITEM_Text("button21", (int)XML_DB.g_lis_GV_I[12].nValue);
    }

    private void Update_Direct_Label_Change() {
        label21.label.text = XML_Get_ITEM_Text("label21", (int)XML_DB.g_lis_GV_I[12].nValue);
    }

    // Item counts on the weapon buttons and the shop labels, as OneDollarItemAdd writes them.
    private void Items_Display() {
        if (!g_scpt_PlayerAI) return;
        // The three arrays line up by index: each weapon button shows the bare count, and its shop
        // label shows the item name with the label25 index 1 caption and the count below. A mine
        // count of 3 puts 3 on button13 and [ caption: 3 ] under the mine label.
        iGUIButton[] arrBtn = { button10, button13, button11, button12, button1, button2, button8 };
        iGUILabel[] arrLbl = { label25, label26, label27, label54, label55, label56, label57 };
        int[] arrCount = { g_scpt_PlayerAI.g_nItem_Speed, g_scpt_PlayerAI.g_nItem_Mine, g_scpt_PlayerAI.g_nItem_Gun, g_scpt_PlayerAI.g_nItem_Missile,
                           g_scpt_PlayerAI.g_nItem_Missile_AIR, g_scpt_PlayerAI.g_nItem_Missile_ZEUS, g_scpt_PlayerAI.g_nItem_Shield };
        string strMaxHP = XML_Get_ITEM_Text("label25", 1);
        for (int i = 0; i < arrBtn.Length; i++) {
            arrBtn[i].label.text = arrCount[i].ToString();
            arrLbl[i].label.text = XML_Get_ITEM_Text(arrLbl[i].name, 0) + "\n" + "[ " + strMaxHP + ": " + arrCount[i] + " ]";
        }
    }

    // The screenshot written by Check_FB_Share goes to the Facebook wrapper; it answers through g_n_imagepost / g_n_imagepostfail.
    private void Publish_Image_On_Facebook() {
        cdo_fb_work.Act_PostImage(System.IO.File.ReadAllBytes(Application.persistentDataPath + "/" + screenshotFilename));
    }

    //////////////////////////////////////////// CALLBACKS ////////////////////////////////////////////
    private void Player_Weapon(int nType, int nPara0) {
        // Weapons fire only while the player's car is in run stage 1; otherwise the click is
        // ignored.
        if (!g_scpt_PlayerAI || g_scpt_PlayerAI.g_nRunStage != 1) return;
        g_scpt_PlayerAI.Car_Touch_Ctrl(nType, 0, nPara0, 0);
        // Refreshes the counts after the car has used the item.
        Items_Display();
    }
    public void button11_ClickUp(iGUIButton caller) { Player_Weapon(2, 0); }     // gun
    public void button12_ClickUp(iGUIButton caller) { Player_Weapon(3, 0); }     // missile
    public void button1_ClickUp(iGUIButton caller) { Player_Weapon(3, 1); }      // missile AIR
    public void button2_ClickUp(iGUIButton caller) { Player_Weapon(3, 2); }      // missile ZEUS
    public void button13_ClickUp(iGUIButton caller) { Player_Weapon(4, 0); }     // mine
    public void button10_ClickUp(iGUIButton caller) { Player_Weapon(5, 0); }     // boost
    public void button8_ClickUp(iGUIButton caller) { Player_Weapon(12, 0); }     // shield

    // Result screen: the pulsing camera image27 takes the screenshot (Check_FB_Share), button16 shares it once previewed.
    public void image27_Click(iGUIImage caller) {
        // A capture starts only when none is running and the Facebook flow is idle; setting the
        // stage to 1 hands over to Check_FB_Share.
        if (g_n_Start_Screen_Capture != 0 || g_n_Facebook_Stage != 0) return;
        g_n_Start_Screen_Capture = 1;
    }

    // After "Login failed" the button is given back while the post is still pending, so a click posts again.
    public void button16_ClickUp(iGUIButton caller) {
        // Accepted only in Facebook stage 2 while the share status is 0 or 1; making the button
        // passive blocks a second post until it is given back.
        if (g_n_Facebook_Stage != 2 || g_nFB_Share_Status > 1) return;
        g_nFB_Share_Status = 1;
        button16.passive = true;
        Publish_Image_On_Facebook();
    }

    // Result screen: back to the garage.
    public void button17_ClickUp(iGUIButton caller) {
        // Ignored unless the result panel is open, so the button does nothing during the race.
        if (!container2.enabled) return;
        XML_DB.SndEffect_Play(4);
        Application.LoadLevel(1);
    }
}       // iGUICode_SS0_0 class END
