/*
 * Runs one race screen built on iGUI widgets, keeping its settings and counters in the shared
 * XML_DB.g_lis_GV_I value list. Start builds the widget lists and the result and GGS slots and
 * sets which containers show; InitG then reads saved values to pick texts, hidden icons, music and
 * control art. The other methods advance on each call: the RPM gauge and gear label, minimap icons
 * for local or room cars, CPU car speed tuning from the player's rank, and a screenshot and
 * Facebook-share flow. g_n_Start_Screen_Capture, g_n_Facebook_Stage, label23 and button16 are
 * shared by Check_FB_Share and ResultMenu_Anim_Capture. MapPos_update reads gobjs_Car, which InitG
 * creates with seven slots, so InitG must run before it.
 */
using iGUI;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;
using cdo_fb_work = welvitra_fb_work;

public partial class iGUICode_SS0_0 : MonoBehaviour {
  /// <summary>
  /// Fills the label and button banks that Start has just created; each widget's position in its
  /// list follows the order of these calls, so adding or removing a line shifts every later index.
  /// </summary>
  private void Add_LabBtn_To_Bank () {
      g_lis_igui_lbl.Add(label1);
      g_lis_igui_lbl.Add(label2);
      g_lis_igui_lbl.Add(label3);
      g_lis_igui_lbl.Add(label4);
      g_lis_igui_lbl.Add(label5);
      g_lis_igui_lbl.Add(label6);
      g_lis_igui_lbl.Add(label7);
      g_lis_igui_lbl.Add(label8);
      g_lis_igui_lbl.Add(label9);
      g_lis_igui_lbl.Add(label10);
      g_lis_igui_lbl.Add(label11);
      g_lis_igui_lbl.Add(label12);
      g_lis_igui_lbl.Add(label13);
      g_lis_igui_lbl.Add(label14);
      g_lis_igui_lbl.Add(label15);
      g_lis_igui_lbl.Add(label16);
      g_lis_igui_lbl.Add(label17);
      g_lis_igui_lbl.Add(label18);
      g_lis_igui_lbl.Add(label19);
      g_lis_igui_lbl.Add(label20);
      g_lis_igui_lbl.Add(label21);
      g_lis_igui_lbl.Add(label22);
      g_lis_igui_lbl.Add(label23);
      g_lis_igui_lbl.Add(label24);
      g_lis_igui_lbl.Add(label25);
      g_lis_igui_lbl.Add(label26);
      g_lis_igui_lbl.Add(label27);
      // label29 lands at index 27 because the run jumps from label27; 48 labels are added in all.
      g_lis_igui_lbl.Add(label29);
      g_lis_igui_lbl.Add(label30);
      g_lis_igui_lbl.Add(label31);
      g_lis_igui_lbl.Add(label32);
      
      // label51 continues straight after label32 at index 31.
      g_lis_igui_lbl.Add(label51);
      g_lis_igui_lbl.Add(label52);
      g_lis_igui_lbl.Add(label53);
      g_lis_igui_lbl.Add(label54);
      g_lis_igui_lbl.Add(label55);
      g_lis_igui_lbl.Add(label56);
      g_lis_igui_lbl.Add(label57);
      g_lis_igui_lbl.Add(label58);
      g_lis_igui_lbl.Add(label59);
      g_lis_igui_lbl.Add(label60);
      g_lis_igui_lbl.Add(label61);
      g_lis_igui_lbl.Add(label62);
      g_lis_igui_lbl.Add(label63);
      g_lis_igui_lbl.Add(label65);
      g_lis_igui_lbl.Add(label66);
      g_lis_igui_lbl.Add(label67);
      g_lis_igui_lbl.Add(label68);

      // 25 buttons go into the button bank; button1 is index 0.
      g_lis_igui_btn.Add(button1);
      g_lis_igui_btn.Add(button2);
      g_lis_igui_btn.Add(button3);
      g_lis_igui_btn.Add(button4);
      g_lis_igui_btn.Add(button5);
      g_lis_igui_btn.Add(button6);
      g_lis_igui_btn.Add(button7);
      g_lis_igui_btn.Add(button8);
      g_lis_igui_btn.Add(button9);
      g_lis_igui_btn.Add(button10);
      g_lis_igui_btn.Add(button11);
      g_lis_igui_btn.Add(button12);
      g_lis_igui_btn.Add(button13);
      g_lis_igui_btn.Add(button14);
      g_lis_igui_btn.Add(button15);
      g_lis_igui_btn.Add(button16);
      g_lis_igui_btn.Add(button17);
      g_lis_igui_btn.Add(button18);
      g_lis_igui_btn.Add(button19);
      g_lis_igui_btn.Add(button20);
      g_lis_igui_btn.Add(button21);
      g_lis_igui_btn.Add(button22);

      // button29 takes index 22, directly after button22.
      g_lis_igui_btn.Add(button29);
      g_lis_igui_btn.Add(button30);
      g_lis_igui_btn.Add(button31);
    }

    /// <summary>
    /// Copies saved values from XML_DB.g_lis_GV_I into fields and widgets. Slot 50 decides which
    /// map icons, buttons and label texts apply, and slot 53 is raised by one on each call.
    /// </summary>
    private void InitG() {
        // The stored value is cast to int, so any fraction is dropped.
        g_nCarSel = (int)XML_DB.g_lis_GV_I[33].nValue;
        // Slot 11 is reset to 0 on each call, whatever it held.
        XML_DB.g_lis_GV_I[11].nValue = 0;
        image23.opacity = 1.0f;
        image44.opacity = 0.5f;
        image23.setScale(1.0f);
        image44.setScale(0.8f);

        // Both Facebook share buttons are turned off when the hide flag is set; Check_FB_Share and
        // ResultMenu_Anim_Capture change button16 later without checking this flag.
        if (XML_DB.g_b_Hide_FB_Button == true) {
            button16.setEnabled(false);
            button18.setEnabled(false);
        }

        g_nAntiSlipOut = (int)XML_DB.g_lis_GV_I[34].nValue;


        // With slot 50 at 2 the progress bar appears at 500, and label1 and icons image16 to
        // image21 are hidden, which leaves image15 as the only minimap icon.
        if ((int)XML_DB.g_lis_GV_I[50].nValue == 2) {
          progressBar1.setEnabled(true);
          progressBar1.value = 500;
          label1.setEnabled(false);
          image16.setEnabled(false);
          image17.setEnabled(false);
          image18.setEnabled(false);
          image19.setEnabled(false);
          image20.setEnabled(false);
          image21.setEnabled(false);
        }
        else if ((int)XML_DB.g_lis_GV_I[50].nValue == 3) {
          // With slot 50 at 3 only image15 and image16 stay visible.
          image17.setEnabled(false);
          image18.setEnabled(false);
          image19.setEnabled(false);
          image20.setEnabled(false);
          image21.setEnabled(false);
        }
        else if (((int)XML_DB.g_lis_GV_I[50].nValue == 15) ||
        ((int)XML_DB.g_lis_GV_I[50].nValue == 20) ||
        ((int)XML_DB.g_lis_GV_I[50].nValue == 25)) {
            // The same three values (15, 20, 25) are the only ones for which MapPos_update_Multi
            // moves icons.
            button4.setEnabled(false);
            button14.setEnabled(false);
        }

      // Seven slots match the seven minimap icons image15 to image21; MapPos_update indexes these
      // arrays up to g_nTotalCar, so that count must not exceed 7.
      gobjs_Car = new GameObject[7];
      g_list_scp_Player = new RCKit2[7];
      
      // The button texts show slots 2, 1 and 3 as numbers, in that order.
      button10.label.text = XML_DB.g_lis_GV_I[2].nValue.ToString();
      button11.label.text = XML_DB.g_lis_GV_I[1].nValue.ToString();
      button12.label.text = XML_DB.g_lis_GV_I[3].nValue.ToString();
      Language_Update();
      Update_Direct_Button_Change();
      Update_Direct_Label_Change();
      // These assignments follow Language_Update and the two direct-update calls, so they replace
      // whatever text those calls put on label17 and label18.
      if ((int)XML_DB.g_lis_GV_I[50].nValue == 1) {
          label18.label.text = XML_Get_ITEM_Text("LB_T_18", 0);
      } else if ((int)XML_DB.g_lis_GV_I[50].nValue == 2) {
          label18.label.text = XML_Get_ITEM_Text("LB_T_18", 1);
          label17.label.text= XML_Get_ITEM_Text("LB_T_18", 2);
      } else if ((int)XML_DB.g_lis_GV_I[50].nValue == 3) {
          label17.label.text = XML_Get_ITEM_Text("LB_T_18", 2);
      }
      
      // FB_Share
      g_n_Facebook_Stage = 0;
      
      button16.label.text = XML_Get_ITEM_Text("button16", 0);
      button18.label.text = XML_Get_ITEM_Text("button18", 0);
      
      // Slots 60 and 61 are used directly as text indexes.
      button20.label.text = XML_Get_ITEM_Text("button20", (int)XML_DB.g_lis_GV_I[60].nValue);
      
      // Slot 59 is one-based here: a value of 1 picks text entry 0.
      button22.label.text = XML_Get_ITEM_Text("button22", (int)XML_DB.g_lis_GV_I[59].nValue - 1);
      button28.label.text = XML_Get_ITEM_Text("button28", (int)XML_DB.g_lis_GV_I[61].nValue);
      
      
      // image6 is dimmed to half opacity only when slot 61 is exactly 1.
      if ((int)XML_DB.g_lis_GV_I[61].nValue == 1) 
          image6.opacity = 0.5f;
      else
          image6.opacity = 1.0f;

      // The increment is saved only if a later GV_Save call runs, as in the share-success branch
      // of Check_FB_Share.
      XML_DB.g_lis_GV_I[53].nValue += 1;

      if ((int)XML_DB.g_lis_GV_I[50].nValue == 10)
      {
          // Slot 50 at 10 starts the battle countdown at stage 20.
          g_nBattleStartCountDownStage = 20;
      }
      
      // The scene ID is zero-based, so scene 0 is shown as 1.
      label62.label.text = XML_Get_ITEM_Text("label62", 0) + " : " + (gDat_Battle.g_s_nSceneID + 1).ToString();
      label62.setEnabled(true);
      
      // Background music starts only when slot 14 is exactly 1, and loops after that.
      if ((int)XML_DB.g_lis_GV_I[14].nValue == 1) {
          bgmMusic.Play();
          bgmMusic.loop = true;
      }

      // Slot 12 picks one of three control images; any other value leaves image32 as it was.
      switch ((int)XML_DB.g_lis_GV_I[12].nValue) {
          case 0: image32.image = Resources.Load("control/ctrl_touch") as Texture; break;
          case 1: image32.image = Resources.Load("control/ctrl_accel") as Texture; break;
          case 2: image32.image = Resources.Load("control/ctrl_moga") as Texture; break;
      }

      // With in-game purchases on, label59 is hidden and label60 shows text entry 7.
      if (XML_DB.g_b_GameInsideIAP == true) {
          label59.setEnabled(false);
          label60.label.text = XML_Get_ITEM_Text("label60", 7);
      }
    }

    /// <summary>
    /// Prepares the scene before InitG runs. The screen-capture texture, the widget banks, the
    /// visible containers and the six GGS and six result slots are all set up here, with every slot
    /// image hidden.
    /// </summary>
    private void Start() {
        // Frame rate is capped at 30, and the time scale is reset to 1 so play is not left paused
        // or slowed.
        Application.targetFrameRate = 30;
        Time.timeScale = 1.0f;
        // The capture texture takes the screen size at start; it is not resized after that.
        tex_ScreenCapture = new Texture2D(Screen.width, Screen.height);  

        // Both lists must exist before Add_LabBtn_To_Bank, which only adds to them.
        g_lis_igui_lbl = new List<iGUILabel>();
        g_lis_igui_btn = new List<iGUIButton>();
        Add_LabBtn_To_Bank();

        // Only containers 1 and 4 start visible.
        container1.setEnabled(true);
        container2.setEnabled(false);
        container3.setEnabled(false);
        container4.setEnabled(true);
        container5.setEnabled(false);
        container6.setEnabled(false);
        container7.setEnabled(false);
        container8.setEnabled(false);

        g_f_Open_FadeOutRate = 2.0f;

        g_lis_Lang = new List<clsLang>();
        root1.dynamicFontResizing = true;
        
        image13.setEnabled(false);
        image14.setEnabled(false);

        g_lis_GGSGUIItems = new List<clsGGSGUIItems>();
        // Six empty slot objects are created first, so the index assignments below always find an
        // entry.
        for (int i = 0; i < 6; i++) {
            clsGGSGUIItems item = new clsGGSGUIItems();
            g_lis_GGSGUIItems.Add(item);
        }
        g_lis_GGSGUIItems[0].img_Pic = image60;
        g_lis_GGSGUIItems[1].img_Pic = image61;
        g_lis_GGSGUIItems[2].img_Pic = image62;
        g_lis_GGSGUIItems[3].img_Pic = image63;
        g_lis_GGSGUIItems[4].img_Pic = image64;
        g_lis_GGSGUIItems[5].img_Pic = image65;
        for (int i = 0; i < g_lis_GGSGUIItems.Count; i++) {
            g_lis_GGSGUIItems[i].img_Pic.setEnabled(false);
        }

        g_lis_ResultGUIItems = new List<clsResultGUIItems>();
        for (int i = 0; i < 6; i++) {
            clsResultGUIItems item = new clsResultGUIItems();
            g_lis_ResultGUIItems.Add(item);
        }
        g_lis_ResultGUIItems[0].img_Pic = image67;
        g_lis_ResultGUIItems[1].img_Pic = image68;
        g_lis_ResultGUIItems[2].img_Pic = image69;
        g_lis_ResultGUIItems[3].img_Pic = image70;
        g_lis_ResultGUIItems[4].img_Pic = image71;
        g_lis_ResultGUIItems[5].img_Pic = image72;

        g_lis_ResultGUIItems[0].lblName = label39;
        g_lis_ResultGUIItems[1].lblName = label40;
        g_lis_ResultGUIItems[2].lblName = label41;
        g_lis_ResultGUIItems[3].lblName = label42;
        g_lis_ResultGUIItems[4].lblName = label43;
        g_lis_ResultGUIItems[5].lblName = label44;

        g_lis_ResultGUIItems[0].lblScore = label45;
        g_lis_ResultGUIItems[1].lblScore = label46;
        g_lis_ResultGUIItems[2].lblScore = label47;
        g_lis_ResultGUIItems[3].lblScore = label48;
        g_lis_ResultGUIItems[4].lblScore = label49;
        g_lis_ResultGUIItems[5].lblScore = label50;

        // Result slots start hidden with blank name and score text until results are filled in.
        for (int i = 0; i < g_lis_ResultGUIItems.Count; i++) {
            g_lis_ResultGUIItems[i].img_Pic.setEnabled(false);
            g_lis_ResultGUIItems[i].lblName.label.text = "";
            g_lis_ResultGUIItems[i].lblScore.label.text = "";
        }

        myRigidbody = transform.GetComponent<Rigidbody>();
    }

  /// <summary>
  /// Updates the tachometer needle and gear label from the player's car controller. It returns
  /// quietly when the player AI or its controller is missing.
  /// </summary>
  private void Meter_update() {
    
    if (!g_scpt_PlayerAI)
      return;
    
    if (g_scpt_PlayerAI.g_CarCtrl) {

      // Mathf.Lerp clamps its t to 0..1, so 4500 RPM gives 90 degrees and anything from 9000 up
      // stays at 180.
      RPMNeedleRotation = Mathf.Lerp(0f, 180f, g_scpt_PlayerAI.g_CarCtrl.motorRPM / 9000);
      // Speed maps onto -18..210 degrees: 120 gives -18 + 0.5 * 228 = 96.
      KMHNeedleRotation = Mathf.Lerp(-18f, 210f, g_scpt_PlayerAI.g_CarCtrl.speed / 240f);
      // The needle eases toward its target instead of jumping; at 30 fps each frame covers about
      // 2/30, roughly 6.7%, of the remaining gap.
      smoothedNeedleRotation = Mathf.Lerp(smoothedNeedleRotation, RPMNeedleRotation, Time.deltaTime * 2);
      image79.setRotation(smoothedNeedleRotation);
      
      label63.label.text = Mathf.CeilToInt(g_scpt_PlayerAI.g_CarCtrl.motorRPM).ToString();
      if (g_scpt_PlayerAI.g_CarCtrl.currentGear > 0) {
        label64.label.text = g_scpt_PlayerAI.g_CarCtrl.currentGear.ToString();
      }
      else {
        label64.label.text = "R";
      }
      // This block decides the final gear text: a positive gear at speed above 1 shows that gear
      // in green, gear 0 or below at speed above 1 shows a red R, and a speed of 1 or less shows a
      // white N.
      int iGearLabel = g_scpt_PlayerAI.g_CarCtrl.currentGear;
      if (iGearLabel > 0 && g_scpt_PlayerAI.g_CarCtrl.speed > 1) {
        label64.labelColor = Color.green;
        label64.label.text = iGearLabel.ToString();
      }
      else if (g_scpt_PlayerAI.g_CarCtrl.speed > 1) {
        label64.labelColor = Color.red;
        label64.label.text = "R";
      }
      else {
        label64.labelColor = Color.white;
        label64.label.text = "N";
      }
    }
  }

  /// <summary>
  /// Places up to seven minimap icons from the world positions of the local cars. It is skipped
  /// when slot 50 is 10 or higher.
  /// </summary>
  private void MapPos_update() {
    if ((int)XML_DB.g_lis_GV_I[50].nValue >= 10) return; 

    Rect r;
    float x, y;
    Vector2 v;
    v = new Vector2();
    
      // C# definite assignment needs r to hold a value before the loop, since the switch below has
      // no default case.
      r = image15.getAbsoluteRect();

    // Index i links gobjs_Car[i] to its icon, image15 + i; the loop stops at g_nTotalCar.
    for (int i = 0; i < g_nTotalCar; i++) {
        switch (i) {
            case 0:
                r = image15.getAbsoluteRect();
                break;
            case 1:
                r = image16.getAbsoluteRect();
                break;
            case 2:
                r = image17.getAbsoluteRect();
                break;
            case 3:
                r = image18.getAbsoluteRect();
                break;
            case 4:
                r = image19.getAbsoluteRect();
                break;
            case 5:
                r = image20.getAbsoluteRect();
                break;
            case 6:
                r = image21.getAbsoluteRect();
                break;
        }
        
        // World x and z are scaled by the map ratios; world y (height) is not used.
        x = gobjs_Car[i].transform.position.x * g_fMap_Mid_X_Ratio;
        y = gobjs_Car[i].transform.position.z * g_fMap_Mid_Y_Ratio;
        r.x = x;
        r.y = y;
        
        // X is mirrored around the map centre, and half the icon size is subtracted to centre it:
        // x = 10, ratio 2, centre 100 and width 20 give -20 + 100 - 10 = 70.
        v.x = -1 * r.x + g_fMap_Mid_X - (r.width / 2);
        v.y = r.y + g_fMap_Mid_Y - (r.height / 2);

        switch (i) {
            case 0:
                image15.setPosition(v);
                break;
            case 1:
                image16.setPosition(v);
                break;
            case 2:
                image17.setPosition(v);
                break;
            case 3:
                image18.setPosition(v);
                break;
            case 4:
                image19.setPosition(v);
                break;
            case 5:
                image20.setPosition(v);
                break;
            case 6:
                image21.setPosition(v);
                break;
        }

    }
  }

    /// <summary>
    /// The room version of MapPos_update, with the same scaling and centring. It runs only when
    /// slot 50 is 15, 20 or 25 and moves icons only for room members that are in use and have
    /// status 2.
    /// </summary>
    private void MapPos_update_Multi() {
        if (((int)XML_DB.g_lis_GV_I[50].nValue != 15) &&
            ((int)XML_DB.g_lis_GV_I[50].nValue != 20) &&
            ((int)XML_DB.g_lis_GV_I[50].nValue != 25)) return;

        Rect r;
        float x, y;
        Vector2 v;
        v = new Vector2();

        r = image15.getAbsoluteRect();

        // The member's room index chooses the icon, so member 3 always moves image18 and only
        // indexes 0 to 6 have an icon.
        for (int i = 0; i < NetCoreWork.g_lis_RoomMemeber.Count; i++) {
            if ((NetCoreWork.g_lis_RoomMemeber[i].bUse) &&
                (NetCoreWork.g_lis_RoomMemeber[i].nStatus == 2)
                && (NetCoreWork.g_lis_RoomMemeber[i].bUse)) {
                switch (i) {
                    case 0:
                        r = image15.getAbsoluteRect();
                        break;
                    case 1:
                        r = image16.getAbsoluteRect();
                        break;
                    case 2:
                        r = image17.getAbsoluteRect();
                        break;
                    case 3:
                        r = image18.getAbsoluteRect();
                        break;
                    case 4:
                        r = image19.getAbsoluteRect();
                        break;
                    case 5:
                        r = image20.getAbsoluteRect();
                        break;
                    case 6:
                        r = image21.getAbsoluteRect();
                        break;
                }

                x = NetCoreWork.g_lis_RoomMemeber[i].g_obj.transform.position.x * g_fMap_Mid_X_Ratio;
                y = NetCoreWork.g_lis_RoomMemeber[i].g_obj.transform.position.z * g_fMap_Mid_Y_Ratio;
                r.x = x;
                r.y = y;

                v.x = -1 * r.x + g_fMap_Mid_X - (r.width / 2);
                v.y = r.y + g_fMap_Mid_Y - (r.height / 2);

                switch (i) {
                    case 0:
                        image15.setPosition(v);
                        break;
                    case 1:
                        image16.setPosition(v);
                        break;
                    case 2:
                        image17.setPosition(v);
                        break;
                    case 3:
                        image18.setPosition(v);
                        break;
                    case 4:
                        image19.setPosition(v);
                        break;
                    case 5:
                        image20.setPosition(v);
                        break;
                    case 6:
                        image21.setPosition(v);
                        break;
                }
            }
        }
    }

    private void Sim_Keyboard() {
    }

    /// <summary>
    /// Sets the speed factor of all CPU cars from the player's rank, with a band in between.
    /// Nothing happens until the player's last set block passes half the waypoint count; the call
    /// that turns monitoring on returns without any change.
    /// </summary>
    private void Monitor_CPU_Car_Speed(int _PlayerRank) {
        if (g_b_Monitor_Speed_Start == false) {
            if (g_scpt_PlayerAI.g_Race_nLastSetBlock > gDat_Battle.lis_WayPoint.Count / 2)
                g_b_Monitor_Speed_Start = true;
            return;
        }

        bool _bSet = false;
        float fSpeed = 1.0f;

        // Rank 0 or 1 switches the state to 1 and speeds the CPU cars up to 1.5; a rank above 3
        // switches it to -1 and sets 0.9. Ranks 2 and 3 keep the current state, so the factor
        // cannot flip every frame.
        if ((g_n_CPU_CAR_Speed == -1) && (_PlayerRank < 2)) {
            g_n_CPU_CAR_Speed = 1;
            _bSet = true;
            fSpeed = 1.5f;
        }
        else if ((g_n_CPU_CAR_Speed == 1) && (_PlayerRank > 3)) {
            g_n_CPU_CAR_Speed = -1;
            _bSet = true;
            fSpeed = 0.9f;
        }

        if (_bSet == true) {
            // Cars are written only when the state changes; index 0 is skipped and keeps its own
            // factor.
            for (int i = 1; i < g_nTotalCar; i++) {
                g_list_scp_Player[i].g_f_CPU_Car_Speed_T2 = fSpeed;
            }
        }
    }

  /// <summary>
  /// Moves the screenshot and share flow along by one step per call. g_n_Start_Screen_Capture goes
  /// 1, 2, 999, 10, 0, then g_nFB_Share_Status follows the post result through 1, 2, 3. It does
  /// nothing while the game's Facebook features are hidden.
  /// </summary>
  private void Check_FB_Share() {
      if (XML_DB.g_b_Hide_Game_FB == true) return;
      // The wait state 999 is tested before the 1/2 block, so the capture call sets it one call
      // later; once 0.1 seconds pass it becomes 10, and the progress block below runs in that same
      // call.
      if (g_n_Start_Screen_Capture == 999) {
          g_f_WaitTimeShowPreview += Time.deltaTime;
          if (g_f_WaitTimeShowPreview > 0.1f) {
              g_f_WaitTimeShowPreview = 0.0f;
              g_n_Start_Screen_Capture = 10;
              label23.setEnabled(true);
          }
      }

      // State 1 only waits one call before the capture in state 2.
      if (g_n_Start_Screen_Capture == 1) {
          g_n_Start_Screen_Capture = 2;
      } else if (g_n_Start_Screen_Capture == 2) {
          label23.label.text = XML_Get_ITEM_Text("label23", 1);
          label23.setOpacity(1);
          label23.setEnabled(false);
          // label23 is hidden before the capture so it is not in the screenshot.
          Application.CaptureScreenshot(screenshotFilename);
          g_n_Start_Screen_Capture = 999;
      }

      if (g_n_Start_Screen_Capture == 10) {
          // Progress runs over 0.2 seconds: 0.1 seconds elapsed shows 50%. At the end,
          // g_n_Facebook_Stage 1 and a zeroed frame counter hand over to ResultMenu_Anim_Capture.
          float up = g_f_CapturingTime * 100 / 0.2f;
          int ups = (int)(up);
          label23.label.text = XML_Get_ITEM_Text("label23", 1) + " ( " + ups + " %)";
          g_f_CapturingTime += Time.deltaTime;
          if (g_f_CapturingTime > 0.2f) {
              g_f_CapturingTime = 0.0f;

              g_n_Start_Screen_Capture = 0;
              g_n_Facebook_Stage = 1;
              g_nScreenCapture_TimeCount = 0;
          }
      }


      // While the post is pending, 0 to 5 dots are added from g_nWaitDot % 6. A login failure
      // replaces the text and makes button16 active again.
      if ((g_nFB_Share_Status == 1) && (cdo_fb_work.g_n_imagepost != 1) && (cdo_fb_work.g_n_imagepostfail != 10)) {
          g_nWaitDot++;
          int iRm = (g_nWaitDot % 6);
          button16.label.text = XML_Get_ITEM_Text("button16", 6);
          for (int i = 0; i < iRm; i++) button16.label.text += ".";
          if (cdo_fb_work.g_n_loginFail == 1) {
              button16.label.text = XML_Get_ITEM_Text("button16", 8);
              button16.passive = false;
          }
      }

      // Fail flag 10 marks a repost already under way; this block only keeps the retry text and
      // its count animated.
      if ((g_nFB_Share_Status == 1) && (cdo_fb_work.g_n_imagepostfail == 10)) {
          g_nWaitDot++;
          int iRm = (g_nWaitDot % 6);
          button16.label.text = XML_Get_ITEM_Text("button16", 7) + " ( " + g_n_FB_Fail_Post_Count.ToString() + " )";
          for (int i = 0; i < iRm; i++) button16.label.text += ".";
      }

      // Fail flag 1 becomes 10 before the repost is sent, so each reported failure causes exactly
      // one retry and one count increase.
      if ((g_nFB_Share_Status == 1) && (cdo_fb_work.g_n_imagepostfail == 1)) {
          cdo_fb_work.g_n_imagepostfail = 10;
          Publish_Image_On_Facebook();
          g_n_FB_Fail_Post_Count++;
          button16.label.text = XML_Get_ITEM_Text("button16", 7) + " ( " + g_n_FB_Fail_Post_Count.ToString() + " )";
      }
      
      // On success, imagepost is set to 2 so this branch runs only once, and four counters are
      // raised and saved together.
      if ((g_nFB_Share_Status == 1) && (cdo_fb_work.g_n_imagepost == 1)) {
          button16.passive = true;
          button16.setEnabled(false);
          button18.setEnabled(false);
          g_n_FB_Fail_Post_Count = 0;
          g_nFB_Share_Status = 2;
          cdo_fb_work.g_n_imagepost = 2;
          g_n_Start_Screen_Capture = 0;
          XML_DB.g_lis_GV_I[21].nValue += 1;
          XML_DB.g_lis_GV_I[23].nValue += 1;
          XML_DB.g_lis_GV_I[28].nValue += 1;
          XML_DB.g_lis_GV_I[47].nValue += 1;
          XML_DB.GV_Save();
          
          g_f_FB_ShareDone_Opacity = 0;
          label23.setOpacity(0);
          label23.setEnabled(true);
      } else if (g_nFB_Share_Status == 2) {
          // Opacity grows 0.1 per call; label23 fades in up to 1 and then holds while the value
          // keeps rising.
          g_f_FB_ShareDone_Opacity += 0.1f;
          if (g_f_FB_ShareDone_Opacity < 1) {
              label23.setOpacity(g_f_FB_ShareDone_Opacity);
          }
          else {
              label23.setOpacity(1);
          }
          button16.setEnabled(false);
          button18.setEnabled(false);

          // The countdown shown is (2 - opacity) * 10, so 0.5 shows 15. It reaches 0 when opacity
          // passes 2, after about 21 calls, and then status 3 frees button16.
          int iCount = (int)((2 - g_f_FB_ShareDone_Opacity) * 10);
          button16.label.text = XML_Get_ITEM_Text("button16", 0) + "(" + iCount.ToString() + ")";

          if (g_f_FB_ShareDone_Opacity > 2) {
              g_nFB_Share_Status = 3;
              label23.setOpacity(0);
              label23.setEnabled(false);
              button16.passive = false;
              button16.label.text = XML_Get_ITEM_Text("button16", 0);
          }
      }
  }

  private void Editor_Input () {
  }

    /// <summary>
    /// Runs only once, using g_nInitPlay as a one-time flag. It creates the cars and map positions,
    /// then reads target distance and award from the scene's prize string for slot 50 values 2 and
    /// 3.
    /// </summary>
    private void InitPlaySet() {
        if (g_nInitPlay) {
            g_nInitPlay = false;

            
            Create_Cars();
            Create_Cars_Mode15();
            Update_Image_PosMap();

            if ((int)XML_DB.g_lis_GV_I[50].nValue == 2) {
                // The prize string must look like "3000_50", which gives distance 3000 and award
                // 50; with no underscore or with non-digits, int.Parse or the index throws.
                string[] sSetting = XML_DB.g_lis_Scene[gDat_Battle.g_s_nSceneID].PrizeType1.Split('_');
                g_nTg_Dist = int.Parse(sSetting[0]);
                g_nTg_Award = int.Parse(sSetting[1]);
            }
            else if ((int)XML_DB.g_lis_GV_I[50].nValue == 3) {
                string[] sSetting = XML_DB.g_lis_Scene[gDat_Battle.g_s_nSceneID].PrizeType2.Split('_');
                g_nTg_Dist = int.Parse(sSetting[0]);
                g_nTg_Award = int.Parse(sSetting[1]);
            }
        }
    }

    private void Arrow_Anim() {
    }

    private void AndroidSpecKey() {
    }

    /// <summary>
    /// Works only while container2 is shown. It pulses image27 and, once g_n_Facebook_Stage is 1,
    /// shows the captured screenshot as a preview after a short frame count.
    /// </summary>
    private void ResultMenu_Anim_Capture() {
        if (container2.enabled) {
            // Scale grows 0.05 per call from 0.2 up to 1, then stays at 1 until the value passes
            // 2.5 and wraps back to 0.2, which gives a pause between pulses.
            g_f_Anim_Opacity += 0.05f;
            if (g_f_Anim_Opacity > 2.5f) g_f_Anim_Opacity = 0.2f;
            if (g_f_Anim_Opacity < 1.0f) {
                image27.setScale(g_f_Anim_Opacity);
            } else {
                image27.setScale(1.0f);
            }
            // During an active capture the image is held at full scale.
            if (g_n_Start_Screen_Capture > 0) {
                image27.setScale(1.0f);
            }

            // Check_FB_Share zeroes this counter when it sets stage 1, so the frames below are
            // counted from that point.
            g_nScreenCapture_TimeCount++;
            if (g_n_Facebook_Stage == 1 && g_nScreenCapture_TimeCount == 10) {
                label23.setOpacity(1);
                label23.setEnabled(true);
            }
            // After more than 30 counted frames the preview loads once, because the stage moves to
            // 2. ReadAllBytes throws if the screenshot is not at persistentDataPath plus
            // screenshotFilename.
            if (g_n_Facebook_Stage == 1 && g_nScreenCapture_TimeCount > 30) {
                label23.setOpacity(0);
                label23.setEnabled(false);
                g_n_Facebook_Stage = 2;
                button16.passive = false;
                string BgfilePath = Application.persistentDataPath + "/" + screenshotFilename;

                byte[] BGbytes = System.IO.File.ReadAllBytes(BgfilePath);
                // The 4x4 size is only a start; LoadImage resizes the texture to fit the loaded
                // image.
                Texture2D BGtex = new Texture2D(4, 4);
                BGtex.LoadImage(BGbytes);

                image33.image = BGtex;
                image33.setEnabled(true);
                // Logon status 1 and new button16 text show that the preview is ready to share.
                g_n_Facebook_logon_status = 1;

                button16.label.text = XML_Get_ITEM_Text("button16", 5);
            }
            
        }
    }

    private void Check_Missile_Trigger_allow() {
    }
}
