/*
 * Runs the item shop popup of iGUICode_SS0_0, where the player gets one of seven race items
 * through an in-app purchase or by watching an interstitial ad. A picture click records the item
 * type in g_n_1dollarItemType; GameInside_IAP_ADV then starts a purchase or sets
 * g_n_InterstitLoadStage to 1. The polled checks (Check_Admob_Click and the per-platform Check_IAP
 * methods) watch welvitra_adv_work and welvitra_iap_work and call OneDollarItemAdd when a purchase
 * completes or the player returns from the ad. OneDollarItemAdd adds the items to the player car,
 * updates the labels and saves the counts through Save_Weapon.
 */
using UnityEngine;
using System;
using iGUI;
using System.Linq;


public partial class iGUICode_SS0_0 : MonoBehaviour {
////////////////////////////////////////// R DATA LIST //////////////////////////////////////////
    public class clsLang    {   public string Name, VAR, sTEXT; public int SEQ; public float fDFS;    }
    public class clsGGSGUIItems     {       public iGUIImage img_Pic;       }
    public class clsResultGUIItems  {       public iGUIImage img_Pic;       public iGUILabel lblName, lblScore;       
                                            public string strParticiptant; public float fRacLength;       }

    /// <summary>
    /// Opens the shop: container7 is shown and container3 is made passive so it takes no clicks
    /// under the popup. Later steps overwrite label60, so the reached-limit message (index 6, red)
    /// beats the offline message (index 3, yellow).
    /// </summary>
    public void button29_ClickDown (iGUIButton caller) {
        XML_DB.SndEffect_Play(4);
        container7.setEnabled(true);
        container3.passive = true;
        label60.label.text = (XML_DB.g_b_GameInsideIAP) ? XML_Get_ITEM_Text("label60", 7) : XML_Get_ITEM_Text("label60", 0);
        label60.labelColor = Color.white;
        Items_Image_Reset();
        Items_Display();
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            label60.label.text = XML_Get_ITEM_Text("label60", 3);
            label60.labelColor = Color.yellow;
        }
        // Remaining ad rewards are GV_I[58] minus g_n_ADBuyItemCur: a limit of 5 with 2 used shows
        // 3.
        label59.label.text = XML_Get_ITEM_Text("label59", 0) + "  " + (XML_DB.g_lis_GV_I[58].nValue - XML_DB.g_n_ADBuyItemCur);
        if (XML_DB.g_n_ADBuyItemCur >= XML_DB.g_lis_GV_I[58].nValue)
        {
            label60.label.text = XML_Get_ITEM_Text("label60", 6);
            label60.labelColor = Color.red;
        }
    }
    /// <summary>
    /// Copies the player car's item counts into GV_I slots 1 to 7 and 10, then GV_Save writes the
    /// whole progress string.
    /// </summary>
    private void Save_Weapon()     {
        XML_DB.g_lis_GV_I[1].nValue = g_scpt_PlayerAI.g_nItem_Gun;
        XML_DB.g_lis_GV_I[2].nValue = g_scpt_PlayerAI.g_nItem_Speed;
        XML_DB.g_lis_GV_I[3].nValue = g_scpt_PlayerAI.g_nItem_Missile;
        XML_DB.g_lis_GV_I[4].nValue = g_scpt_PlayerAI.g_nItem_Mine;
        XML_DB.g_lis_GV_I[10].nValue = g_scpt_PlayerAI.g_nItem_Gun_S;
        XML_DB.g_lis_GV_I[5].nValue = g_scpt_PlayerAI.g_nItem_Missile_AIR;
        XML_DB.g_lis_GV_I[6].nValue = g_scpt_PlayerAI.g_nItem_Missile_ZEUS;
        XML_DB.g_lis_GV_I[7].nValue = g_scpt_PlayerAI.g_nItem_Shield;
        XML_DB.GV_Save();
    }   // Save_Weapon END

    private void Check_IAB_Done()
    {
        // Only platform ID 0 takes this path; completion and result flags are set on
        // welvitra_iap_work, which this code polls and clears.
        if (XML_DB.g_n_PlatformID != 0)                                         return;
        if (welvitra_iap_work.g_n_complete == 1)
        {
            if (welvitra_iap_work.g_n_post_pass == 1)
            {
                welvitra_iap_work.g_n_post_pass = 0;
                // The SKUs come from BaseValue_S 240 to 243 and are matched with Contains against
                // the verify text.
                string strSKU_1dollar = (string)XML_DB.g_lis_BaseValue_S[240].sValue;
                string strSKU_Huawei1dollar = (string)XML_DB.g_lis_BaseValue_S[241].sValue;
                string strSKU_Removead = (string)XML_DB.g_lis_BaseValue_S[242].sValue;
                string strSKU_HuaweiRemovead = (string)XML_DB.g_lis_BaseValue_S[243].sValue;
                // Remove Ad
                if ((welvitra_iap_work.g_str_server_verify.Contains(strSKU_Removead) == true) || (welvitra_iap_work.g_str_server_verify.Contains(strSKU_HuaweiRemovead) == true))
                {
                    welvitra_iap_work.g_n_post_pass = 0;
                    welvitra_iap_work.g_n_complete = 0;
                    welvitra_iap_work.g_item_purchaseTime = string.Empty;
                    welvitra_iap_work.g_item_orderID = string.Empty;
                    welvitra_iap_work.g_item_payload = string.Empty;
                    welvitra_iap_work.g_str_server_verify = string.Empty;
                    welvitra_iap_work.g_itm_sku = string.Empty;
                }
                if (welvitra_iap_work.g_str_server_verify.Contains(strSKU_1dollar) == true)
                {
                    welvitra_iap_work.g_n_complete = 0;
                    OneDollarItemAdd();
                    welvitra_iap_work.g_item_purchaseTime = string.Empty;
                    welvitra_iap_work.g_item_orderID = string.Empty;
                    welvitra_iap_work.g_item_payload = string.Empty;
                    welvitra_iap_work.g_str_server_verify = string.Empty;
                    welvitra_iap_work.g_itm_sku = string.Empty;
                    Items_Display();
                }
            }
            // On a failed post, an order ID holding the BaseValue_S[241] SKU still grants the
            // chosen item.
            if (welvitra_iap_work.g_n_post_fail == 1)
            {
                welvitra_iap_work.g_n_post_fail = 0;
                string strSKU_Huawei1dollar = (string)XML_DB.g_lis_BaseValue_S[241].sValue;
                if (welvitra_iap_work.g_item_orderID.Contains(strSKU_Huawei1dollar) == true)
                {
                    welvitra_iap_work.g_n_complete = 0;
                    OneDollarItemAdd();
                    welvitra_iap_work.g_item_purchaseTime = string.Empty;
                    welvitra_iap_work.g_item_orderID = string.Empty;
                    welvitra_iap_work.g_item_payload = string.Empty;
                    welvitra_iap_work.g_str_server_verify = string.Empty;
                }
            }
        }
    }       // Check_IAB_Done END

    private void Check_IAP_AMZ_Done()
    {
        // Platform ID 4 grants the chosen item on any completion, with no SKU check.
        if (XML_DB.g_n_PlatformID != 4)                                                         return;
        if (welvitra_iap_work.g_n_complete == 1)
        {
            welvitra_iap_work.g_n_complete = 0;
            OneDollarItemAdd();
            welvitra_iap_work.g_item_purchaseTime = string.Empty;
            welvitra_iap_work.g_item_orderID = string.Empty;
            welvitra_iap_work.g_item_payload = string.Empty;
            welvitra_iap_work.g_str_server_verify = string.Empty;
            welvitra_iap_work.g_itm_sku = string.Empty;
            Items_Display();
        }
    }       // Check_IAP_AMZ_Done END

    private void Check_IAP_IOS_Done()
    {
        // Platform ID 2 uses the same rule: any completion grants the chosen item.
        if (XML_DB.g_n_PlatformID != 2)                                                         return;
        if (welvitra_iap_work.g_n_complete == 1)
        {
            welvitra_iap_work.g_n_complete = 0;
            OneDollarItemAdd();
            welvitra_iap_work.g_item_purchaseTime = string.Empty;
            welvitra_iap_work.g_item_orderID = string.Empty;
            welvitra_iap_work.g_item_payload = string.Empty;
            welvitra_iap_work.g_str_server_verify = string.Empty;
            welvitra_iap_work.g_itm_sku = string.Empty;
            Items_Display();
        }
    }       // Check_IAP_IOS_Done END

    /// <summary>
    /// All nine item pictures go back to scale 1, so only the picture clicked afterwards is shown
    /// at 1.5.
    /// </summary>
    private void Items_Image_Reset()
    {
        image35.setScale(1.0f);
        image38.setScale(1.0f);
        image54.setScale(1.0f);
        image81.setScale(1.0f);
        image82.setScale(1.0f);
        image83.setScale(1.0f);
        image84.setScale(1.0f);
        image85.setScale(1.0f);
        image86.setScale(1.0f);
    }

    private void GameInside_IAP_ADV()
    {
        // In IAP mode a purchase starts at once; otherwise the ad path runs, and it is refused
        // once the ad reward count has reached GV_I[58].
        if (XML_DB.g_b_GameInsideIAP){          welvitra_iap_work.Act_Purchase("com.wellador.armoredcar2deluxe.1usditems");        }
        else
        {
            if (XML_DB.g_n_ADBuyItemCur >= XML_DB.g_lis_GV_I[58].nValue)                return;
            // Stage 1 is picked up by Check_Admob_Click, which starts and shows the ad.
            g_n_InterstitLoadStage = 1;
        }
    }
    ////////////////////////////////////////// ITEM CLICK CALBACKS BEGIN //////////////////////////////////////////
    public void image35_Click(iGUIImage caller)
    {
        XML_DB.SndEffect_Play(4);
        Items_Image_Reset();
        image35.setScale(1.5f);
        // Type 0 is boost (g_nItem_Speed) in OneDollarItemAdd.
        g_n_1dollarItemType = 0;
        GameInside_IAP_ADV();
    }
    public void image38_Click(iGUIImage caller)
    {
        XML_DB.SndEffect_Play(4);
        Items_Image_Reset();
        image38.setScale(1.5f);
        // Type 1 is mines.
        g_n_1dollarItemType = 1;
        GameInside_IAP_ADV();
    }
    public void image54_Click(iGUIImage caller)
    {
        XML_DB.SndEffect_Play(4);
        Items_Image_Reset();
        image54.setScale(1.5f);
        // Type 2 is the gun.
        g_n_1dollarItemType = 2;
        GameInside_IAP_ADV();
    }
    public void image81_Click(iGUIImage caller)
    {
        XML_DB.SndEffect_Play(4);
        Items_Image_Reset();
        image81.setScale(1.5f);
        // Type 3 is ground missiles.
        g_n_1dollarItemType = 3;
        GameInside_IAP_ADV();
    }
    public void image82_Click(iGUIImage caller)
    {
        XML_DB.SndEffect_Play(4);
        Items_Image_Reset();
        image82.setScale(1.5f);
        // Type 4 is AIR missiles.
        g_n_1dollarItemType = 4;
        GameInside_IAP_ADV();
    }
    public void image83_Click(iGUIImage caller)
    {
        XML_DB.SndEffect_Play(4);
        Items_Image_Reset();
        image83.setScale(1.5f);
        // Type 5 is ZEUS missiles.
        g_n_1dollarItemType = 5;
        GameInside_IAP_ADV();
    }
    public void image84_Click(iGUIImage caller)
    {
        XML_DB.SndEffect_Play(4);
        Items_Image_Reset();
        image84.setScale(1.5f);
        // Type 6 is the shield.
        g_n_1dollarItemType = 6;
        GameInside_IAP_ADV();
    }
    public void image85_Click(iGUIImage caller)
    {
    }
    public void image86_Click(iGUIImage caller)
    {
    }
    ////////////////////////////////////////// ITEM CLICK CALBACKS END //////////////////////////////////////////
    public void button30_ClickDown (iGUIButton caller) {
        // Closes the reward popup and lets container7 take clicks again, undoing what
        // Check_Admob_Click set when it granted a reward.
        XML_DB.SndEffect_Play(4);
        container8.setEnabled(false);
        container7.passive = false;
    }       // button30_ClickDown END
    public void button31_ClickUp (iGUIButton caller) {
        XML_DB.SndEffect_Play(4);
        // Toggles GV_I[55] between 0 and 1 (1 goes to 2, which wraps to 0), asks the shadow light
        // to update, shows that state's text and saves.
        XML_DB.g_lis_GV_I[55].nValue++;
        if (XML_DB.g_lis_GV_I[55].nValue > 1)               XML_DB.g_lis_GV_I[55].nValue = 0;
        lgt_Shadow.g_bReqUpdate = true;     // 170727 Shadow
        button31.label.text = XML_Get_ITEM_Text("button31", XML_DB.g_lis_GV_I[55].nValue);
        XML_DB.GV_Save();
    }       // button31_ClickUp END
    public void KeyboardControlling () {
    }       // KeyboardControlling END
    //////////////// Adv Check /////////////////////////////////////////////////
    private void Check_Admob_Click()
    {
        // Moving to stage 2 makes sure the ad is started and shown only once per request.
        if (g_n_InterstitLoadStage == 1)
        {
            g_n_InterstitLoadStage = 2;
            welvitra_adv_work.Act_Start_InterAd();
            welvitra_adv_work.Act_Show_InterAd();
        }
        bool bCheck = false;
        // On platform 2 the shown-ad check also needs the resume time not to be after the pause
        // time; on other platforms the ad state and the reload timer of at least 3 are enough.
        if (XML_DB.g_n_PlatformID == 2)
        {
            if ((welvitra_adv_work.g_n_InterPresentScreen <= -1) && (welvitra_adv_work.g_n_InterLeaveApp < 1) && (welvitra_adv_work.g_f_Time2ReloadInterAdv >= 3f))
            {
                if (welvitra_adv_work.g_l_time_app_resume <= welvitra_adv_work.g_l_time_app_pause) bCheck = true;
            }
        }
        else  if ((welvitra_adv_work.g_n_InterPresentScreen <= -1) && (welvitra_adv_work.g_n_InterLeaveApp < 1) && (welvitra_adv_work.g_f_Time2ReloadInterAdv >= 3f))     bCheck = true;
        if (bCheck == true)
        {
            welvitra_adv_work.g_n_InterPresentScreen = 0;
            // The game is paused unless GV_I[50] is 15, 20 or 25; button32 sets timeScale back to
            // 1.
            if((XML_DB.g_lis_GV_I[50].nValue != 15) && (XML_DB.g_lis_GV_I[50].nValue != 20) && (XML_DB.g_lis_GV_I[50].nValue != 25))            Time.timeScale = 0;
            label60.label.text = XML_Get_ITEM_Text("label60", 5);
            label60.labelColor = Color.cyan;
        }
        // The second check catches the player coming back to the app after leaving it from the ad.
        bCheck = false;
        if (XML_DB.g_n_PlatformID == 2)
        {
            if ((welvitra_adv_work.g_n_InterLeaveApp == 1) || (welvitra_adv_work.g_n_InterPresentScreen == -1))
            {
                if (welvitra_adv_work.g_l_time_app_resume > welvitra_adv_work.g_l_time_app_pause)   bCheck = true;
            }
        }
        else  if ((welvitra_adv_work.g_n_InterLeaveApp == 1) && (welvitra_adv_work.g_l_time_app_resume > welvitra_adv_work.g_l_time_app_pause))  bCheck = true;
        if (bCheck == true)
        {
            if((XML_DB.g_lis_GV_I[50].nValue != 15) && (XML_DB.g_lis_GV_I[50].nValue != 20) && (XML_DB.g_lis_GV_I[50].nValue != 25))            Time.timeScale = 0;
            welvitra_adv_work.g_n_InterLeaveApp = 2;
            welvitra_adv_work.g_n_InterPresentScreen = 0;
            int nDuringSec = 10;
            // The reward needs at least 10 between pause and resume: a pause at 100 and a resume
            // at 112 give 12 and grant the item, while a resume at 105 gives 5 and shows message 1
            // in magenta.
            if ((welvitra_adv_work.g_l_time_app_resume - welvitra_adv_work.g_l_time_app_pause) >= nDuringSec)
            {
                OneDollarItemAdd();
                XML_DB.g_n_ADBuyItemCur++;
                label59.label.text = XML_Get_ITEM_Text("label59", 0) + "  " + (XML_DB.g_lis_GV_I[58].nValue - XML_DB.g_n_ADBuyItemCur);
                label60.label.text = XML_Get_ITEM_Text("label60", 2);
                label60.labelColor = Color.green;
                // container7 is made passive and the reward popup container8 is shown; button30
                // undoes both.
                container7.passive = true;
                container8.setEnabled(true);
            }
            else
            {
                label60.label.text = XML_Get_ITEM_Text("label60", 1);
                label60.labelColor = Color.magenta;
            }
            // With the timer at 0, the shown-ad check above cannot pass again until the timer is
            // back at 3 or more.
            welvitra_adv_work.g_f_Time2ReloadInterAdv = 0.0f;
        }
    }
    private void OneDollarItemAdd()     {
        // Without a player car nothing is granted or saved.
        if (!g_scpt_PlayerAI)                              return;
        string strMaxHP;
        int val;
        strMaxHP = XML_Get_ITEM_Text("label25", 1);
        // Type t adds BaseValue_I[13 + t] of that item: type 0 adds BaseValue_I[13] boosts, and
        // type 6 adds BaseValue_I[19] shields. The button shows the new count and the label shows
        // the gain and the total. Any other type adds nothing, but Save_Weapon still runs.
        switch (g_n_1dollarItemType)
        {
            case 0: 
                g_scpt_PlayerAI.g_nItem_Speed += XML_DB.g_lis_BaseValue_I[13].nValue;
                button10.label.text = g_scpt_PlayerAI.g_nItem_Speed.ToString();
                val = XML_DB.g_lis_BaseValue_I[13].nValue;
                label25.label.text = XML_Get_ITEM_Text("label25", 0) + " (+" + val + ")\n" + "[ " + strMaxHP + ": " + g_scpt_PlayerAI.g_nItem_Speed + " ]";
            break;
            case 1: 
                g_scpt_PlayerAI.g_nItem_Mine += XML_DB.g_lis_BaseValue_I[14].nValue;
                button13.label.text = g_scpt_PlayerAI.g_nItem_Mine.ToString();
                val = XML_DB.g_lis_BaseValue_I[14].nValue;
                label26.label.text = XML_Get_ITEM_Text("label26", 0) + " (+" + val + ")\n" + "[ " + strMaxHP + ": " + g_scpt_PlayerAI.g_nItem_Mine + " ]";
            break;
            case 2: 
                g_scpt_PlayerAI.g_nItem_Gun += XML_DB.g_lis_BaseValue_I[15].nValue;
                button11.label.text = g_scpt_PlayerAI.g_nItem_Gun.ToString();
                val = XML_DB.g_lis_BaseValue_I[15].nValue;
                label27.label.text = XML_Get_ITEM_Text("label27", 0) + " (+" + val + ")\n" + "[ " + strMaxHP + ": " + g_scpt_PlayerAI.g_nItem_Gun + " ]";
            break;
            case 3:
                g_scpt_PlayerAI.g_nItem_Missile += XML_DB.g_lis_BaseValue_I[16].nValue;
                button12.label.text = g_scpt_PlayerAI.g_nItem_Missile.ToString();
                val = XML_DB.g_lis_BaseValue_I[16].nValue;
                label54.label.text = XML_Get_ITEM_Text("label54", 0) + " (+" + val + ")\n" + "[ " + strMaxHP + ": " + g_scpt_PlayerAI.g_nItem_Missile + " ]";
            break;
            case 4: 
                g_scpt_PlayerAI.g_nItem_Missile_AIR += XML_DB.g_lis_BaseValue_I[17].nValue;
                button1.label.text = g_scpt_PlayerAI.g_nItem_Missile_AIR.ToString();
                val = XML_DB.g_lis_BaseValue_I[17].nValue;
                label55.label.text = XML_Get_ITEM_Text("label55", 0) + " (+" + val + ")\n" + "[ " + strMaxHP + ": " + g_scpt_PlayerAI.g_nItem_Missile_AIR + " ]";
            break;
            case 5: 
                g_scpt_PlayerAI.g_nItem_Missile_ZEUS += XML_DB.g_lis_BaseValue_I[18].nValue;
                button2.label.text = g_scpt_PlayerAI.g_nItem_Missile_ZEUS.ToString();
                val = XML_DB.g_lis_BaseValue_I[18].nValue;
                label56.label.text = XML_Get_ITEM_Text("label56", 0) + " (+" + val + ")\n" + "[ " + strMaxHP + ": " + g_scpt_PlayerAI.g_nItem_Missile_ZEUS + " ]";
            break;
            case 6: 
                g_scpt_PlayerAI.g_nItem_Shield += XML_DB.g_lis_BaseValue_I[19].nValue;
                button8.label.text = g_scpt_PlayerAI.g_nItem_Shield.ToString();
                val = XML_DB.g_lis_BaseValue_I[19].nValue;
                label57.label.text = XML_Get_ITEM_Text("label57", 0) + " (+" + val + ")\n" + "[ " + strMaxHP + ": " + g_scpt_PlayerAI.g_nItem_Shield + " ]";
            break;
        }
        Save_Weapon();
    }
    /// <summary>
    /// Closes the shop, frees container3 for clicks again and sets timeScale back to 1, ending any
    /// pause set while the ad ran.
    /// </summary>
    public void button32_ClickUp (iGUIButton caller) {
        container7.setEnabled(false);
        g_nPopUpMenuStage = 0;
        XML_DB.SndEffect_Play(4);       //Menu Delete Sound
        container3.setEnabled(false);
        container3.passive = false;
        Time.timeScale = 1.0f;
        g_nPopUpMenuStage = 0;
    }       // button32_ClickUp END

}       // iGUICode_SS0_0 class END
