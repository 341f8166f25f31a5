/*
 * Shop, garage and cloud-save handlers for the world screen: weapon purchase and equip, car and
 * track sliders, body colour picks, and the ad-countdown panel. Most methods read and write the
 * shared XML_DB lists, where g_lis_GV_I[33] is the current car index used to pick the entry in
 * lis_CarData (also written as 0x21). Weapon handlers copy a car's nWD_Sel_* value into the
 * matching nWD_L_* field, then call GV_Save and WeaponDetail_Display. Cloud backup and restore
 * post a form with an Md5Sum hash to a server and report progress through label226.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class iGUICode_World : MonoBehaviour
{
    public void image235_Click(iGUI.iGUIImage caller)
    {
        XML_DB.SndEffect_Play(0);
        // Passes 1 to the shared arrow handler.
        WeaponDetail_Select_Arrow(1);
    }

    /// <summary>
    /// Charges for a weapon item and returns true only if the charge succeeded. _type 0 charges the
    /// full price _P. _type 1 charges half the price plus 5 × _Seq from g_lis_GV_I[22]. Any other
    /// _type, or a balance too low, returns false and changes nothing. Example: _P = 7, _Seq = 2,
    /// _type 1 needs coins ≥ 3 and g_lis_GV_I[22] ≥ 10, then deducts 3 coins and 10 from [22].
    /// </summary>
    private bool WeaponDetail_Buy_inner(int _type, int _P, int _Seq)
    {
        // g_lis_GV_I[0] is the coin balance that valueAdd changes. It is checked here before
        // valueAdd is called.
        if ((_type == 0) && (XML_DB.g_lis_GV_I[0].nValue >= _P))
        {
            if (XML_DB.valueAdd(-_P))
            {
                XML_DB.GV_Save();
                this.Update_Label_moeny_now();
                return true;
            }
            return false;
        }
        // Both balances are checked before either is touched. This stops a failed second deduction
        // from leaving only the first applied.
        if (((_type == 1) && (XML_DB.g_lis_GV_I[0].nValue >= (_P / 2))) && (XML_DB.g_lis_GV_I[22].nValue >= (5 * _Seq)))
        {
            // -_P / 2 is (-_P) / 2, which truncates toward zero. It therefore removes the same
            // amount that the check above compared against (7 → 3).
            if (XML_DB.valueAdd(-_P / 2))
            {
                XML_DB.clsBaseIntValue gvTicket = XML_DB.g_lis_GV_I[22];
                // The [22] deduction runs only after valueAdd reported success, so a refused coin
                // charge leaves [22] untouched.
                gvTicket.nValue -= 5 * _Seq;
                XML_DB.GV_Save();
                this.Update_Label_moeny_now();
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Buys the weapon picked by g_n_WeaponDeal_Sel_One (category) and g_n_WeaponDeal_Sel_Two
    /// (sub-slot, used only by category 1) for the current car. On success it copies the selected
    /// sequence nWD_Sel_* into the owned/equipped nWD_L_* field and records it with
    /// WeaponDetail_Buy_In. It then saves and refreshes the detail panel.
    /// </summary>
    private void WeaponDetail_Buy(int _type)
    {
        int g_n_WeaponDeal_Sel_One = this.g_n_WeaponDeal_Sel_One;
        int g_n_WeaponDeal_Sel_Two = this.g_n_WeaponDeal_Sel_Two;
        // Stays 0 when the category matches no branch or the charge fails. That 0 is what reaches
        // WeaponDetail_Display below.
        int findseq = 0;
        int nPrice;
        if (g_n_WeaponDeal_Sel_One == 0)
        {
            // The price is looked up from category, sub-slot and the selected sequence. The same
            // sequence is passed to WeaponDetail_Buy_inner as _Seq, which scales the _type 1
            // deduction from [22].
            nPrice = XML_DB.Get_WeaponDetail_Price(g_n_WeaponDeal_Sel_One, g_n_WeaponDeal_Sel_Two, XML_DB.lis_CarData[XML_DB.g_lis_GV_I[0x21].nValue].nWD_Sel_Launcher);
            if (this.WeaponDetail_Buy_inner(_type, nPrice, XML_DB.lis_CarData[XML_DB.g_lis_GV_I[0x21].nValue].nWD_Sel_Launcher))
            {
                // The nWD_L_* field is written only after payment succeeded. WeaponDetail_Buy_In
                // then receives the car index, both selectors and the new sequence.
                XML_DB.lis_CarData[XML_DB.g_lis_GV_I[0x21].nValue].nWD_L_Launcher = XML_DB.lis_CarData[XML_DB.g_lis_GV_I[0x21].nValue].nWD_Sel_Launcher;
                findseq = XML_DB.lis_CarData[XML_DB.g_lis_GV_I[0x21].nValue].nWD_L_Launcher;
                XML_DB.WeaponDetail_Buy_In(XML_DB.g_lis_GV_I[0x21].nValue, g_n_WeaponDeal_Sel_One, g_n_WeaponDeal_Sel_Two, findseq);
            }
        }
        else if (g_n_WeaponDeal_Sel_One == 1)
        {
            // Category 1 has six sub-slots (0–5), each with its own Sel/L field pair. A sub-slot
            // outside 0–5 buys nothing.
            switch (g_n_WeaponDeal_Sel_Two)
            {
                case 0:
                    nPrice = XML_DB.Get_WeaponDetail_Price(g_n_WeaponDeal_Sel_One, g_n_WeaponDeal_Sel_Two, XML_DB.lis_CarData[XML_DB.g_lis_GV_I[0x21].nValue].nWD_Sel_Rocket_SRKM_Ground);
                    if (this.WeaponDetail_Buy_inner(_type, nPrice, XML_DB.lis_CarData[XML_DB.g_lis_GV_I[0x21].nValue].nWD_Sel_Rocket_SRKM_Ground))
                    {
                        XML_DB.lis_CarData[XML_DB.g_lis_GV_I[0x21].nValue].nWD_L_Rocket_SRKM_Ground = XML_DB.lis_CarData[XML_DB.g_lis_GV_I[0x21].nValue].nWD_Sel_Rocket_SRKM_Ground;
                        findseq = XML_DB.lis_CarData[XML_DB.g_lis_GV_I[0x21].nValue].nWD_L_Rocket_SRKM_Ground;
                        XML_DB.WeaponDetail_Buy_In(XML_DB.g_lis_GV_I[0x21].nValue, g_n_WeaponDeal_Sel_One, g_n_WeaponDeal_Sel_Two, findseq);
                    }
                    break;

                case 1:
                    nPrice = XML_DB.Get_WeaponDetail_Price(g_n_WeaponDeal_Sel_One, g_n_WeaponDeal_Sel_Two, XML_DB.lis_CarData[XML_DB.g_lis_GV_I[0x21].nValue].nWD_Sel_Rocket_SRKM_Sky);
                    if (this.WeaponDetail_Buy_inner(_type, nPrice, XML_DB.lis_CarData[XML_DB.g_lis_GV_I[0x21].nValue].nWD_Sel_Rocket_SRKM_Sky))
                    {
                        XML_DB.lis_CarData[XML_DB.g_lis_GV_I[0x21].nValue].nWD_L_Rocket_SRKM_Sky = XML_DB.lis_CarData[XML_DB.g_lis_GV_I[0x21].nValue].nWD_Sel_Rocket_SRKM_Sky;
                        findseq = XML_DB.lis_CarData[XML_DB.g_lis_GV_I[0x21].nValue].nWD_L_Rocket_SRKM_Sky;
                        XML_DB.WeaponDetail_Buy_In(XML_DB.g_lis_GV_I[0x21].nValue, g_n_WeaponDeal_Sel_One, g_n_WeaponDeal_Sel_Two, findseq);
                    }
                    break;

                case 2:
                    nPrice = XML_DB.Get_WeaponDetail_Price(g_n_WeaponDeal_Sel_One, g_n_WeaponDeal_Sel_Two, XML_DB.lis_CarData[XML_DB.g_lis_GV_I[0x21].nValue].nWD_Sel_Rocket_LRKM_Ground);
                    if (this.WeaponDetail_Buy_inner(_type, nPrice, XML_DB.lis_CarData[XML_DB.g_lis_GV_I[0x21].nValue].nWD_Sel_Rocket_LRKM_Ground))
                    {
                        XML_DB.lis_CarData[XML_DB.g_lis_GV_I[0x21].nValue].nWD_L_Rocket_LRKM_Ground = XML_DB.lis_CarData[XML_DB.g_lis_GV_I[0x21].nValue].nWD_Sel_Rocket_LRKM_Ground;
                        findseq = XML_DB.lis_CarData[XML_DB.g_lis_GV_I[0x21].nValue].nWD_L_Rocket_LRKM_Ground;
                        XML_DB.WeaponDetail_Buy_In(XML_DB.g_lis_GV_I[0x21].nValue, g_n_WeaponDeal_Sel_One, g_n_WeaponDeal_Sel_Two, findseq);
                    }
                    break;

                case 3:
                    nPrice = XML_DB.Get_WeaponDetail_Price(g_n_WeaponDeal_Sel_One, g_n_WeaponDeal_Sel_Two, XML_DB.lis_CarData[XML_DB.g_lis_GV_I[0x21].nValue].nWD_Sel_Rocket_LRKM_Sky);
                    if (this.WeaponDetail_Buy_inner(_type, nPrice, XML_DB.lis_CarData[XML_DB.g_lis_GV_I[0x21].nValue].nWD_Sel_Rocket_LRKM_Sky))
                    {
                        XML_DB.lis_CarData[XML_DB.g_lis_GV_I[0x21].nValue].nWD_L_Rocket_LRKM_Sky = XML_DB.lis_CarData[XML_DB.g_lis_GV_I[0x21].nValue].nWD_Sel_Rocket_LRKM_Sky;
                        findseq = XML_DB.lis_CarData[XML_DB.g_lis_GV_I[0x21].nValue].nWD_L_Rocket_LRKM_Sky;
                        XML_DB.WeaponDetail_Buy_In(XML_DB.g_lis_GV_I[0x21].nValue, g_n_WeaponDeal_Sel_One, g_n_WeaponDeal_Sel_Two, findseq);
                    }
                    break;

                case 4:
                    nPrice = XML_DB.Get_WeaponDetail_Price(g_n_WeaponDeal_Sel_One, g_n_WeaponDeal_Sel_Two, XML_DB.lis_CarData[XML_DB.g_lis_GV_I[0x21].nValue].nWD_Sel_Rocket_AntiM_Ground);
                    if (this.WeaponDetail_Buy_inner(_type, nPrice, XML_DB.lis_CarData[XML_DB.g_lis_GV_I[0x21].nValue].nWD_Sel_Rocket_AntiM_Ground))
                    {
                        XML_DB.lis_CarData[XML_DB.g_lis_GV_I[0x21].nValue].nWD_L_Rocket_AntiM_Ground = XML_DB.lis_CarData[XML_DB.g_lis_GV_I[0x21].nValue].nWD_Sel_Rocket_AntiM_Ground;
                        findseq = XML_DB.lis_CarData[XML_DB.g_lis_GV_I[0x21].nValue].nWD_L_Rocket_AntiM_Ground;
                        XML_DB.WeaponDetail_Buy_In(XML_DB.g_lis_GV_I[0x21].nValue, g_n_WeaponDeal_Sel_One, g_n_WeaponDeal_Sel_Two, findseq);
                    }
                    break;

                case 5:
                    nPrice = XML_DB.Get_WeaponDetail_Price(g_n_WeaponDeal_Sel_One, g_n_WeaponDeal_Sel_Two, XML_DB.lis_CarData[XML_DB.g_lis_GV_I[0x21].nValue].nWD_Sel_Rocket_AntiM_Sky);
                    if (this.WeaponDetail_Buy_inner(_type, nPrice, XML_DB.lis_CarData[XML_DB.g_lis_GV_I[0x21].nValue].nWD_Sel_Rocket_AntiM_Sky))
                    {
                        XML_DB.lis_CarData[XML_DB.g_lis_GV_I[0x21].nValue].nWD_L_Rocket_AntiM_Sky = XML_DB.lis_CarData[XML_DB.g_lis_GV_I[0x21].nValue].nWD_Sel_Rocket_AntiM_Sky;
                        findseq = XML_DB.lis_CarData[XML_DB.g_lis_GV_I[0x21].nValue].nWD_L_Rocket_AntiM_Sky;
                        XML_DB.WeaponDetail_Buy_In(XML_DB.g_lis_GV_I[0x21].nValue, g_n_WeaponDeal_Sel_One, g_n_WeaponDeal_Sel_Two, findseq);
                    }
                    break;
            }
        }
        else if (g_n_WeaponDeal_Sel_One == 2)
        {
            nPrice = XML_DB.Get_WeaponDetail_Price(g_n_WeaponDeal_Sel_One, g_n_WeaponDeal_Sel_Two, XML_DB.lis_CarData[XML_DB.g_lis_GV_I[0x21].nValue].nWD_Sel_Gun);
            if (this.WeaponDetail_Buy_inner(_type, nPrice, XML_DB.lis_CarData[XML_DB.g_lis_GV_I[0x21].nValue].nWD_Sel_Gun))
            {
                XML_DB.lis_CarData[XML_DB.g_lis_GV_I[0x21].nValue].nWD_L_Gun = XML_DB.lis_CarData[XML_DB.g_lis_GV_I[0x21].nValue].nWD_Sel_Gun;
                findseq = XML_DB.lis_CarData[XML_DB.g_lis_GV_I[0x21].nValue].nWD_L_Gun;
                XML_DB.WeaponDetail_Buy_In(XML_DB.g_lis_GV_I[0x21].nValue, g_n_WeaponDeal_Sel_One, g_n_WeaponDeal_Sel_Two, findseq);
            }
        }
        else if (g_n_WeaponDeal_Sel_One == 3)
        {
            nPrice = XML_DB.Get_WeaponDetail_Price(g_n_WeaponDeal_Sel_One, g_n_WeaponDeal_Sel_Two, XML_DB.lis_CarData[XML_DB.g_lis_GV_I[0x21].nValue].nWD_Sel_Mine);
            if (this.WeaponDetail_Buy_inner(_type, nPrice, XML_DB.lis_CarData[XML_DB.g_lis_GV_I[0x21].nValue].nWD_Sel_Mine))
            {
                XML_DB.lis_CarData[XML_DB.g_lis_GV_I[0x21].nValue].nWD_L_Mine = XML_DB.lis_CarData[XML_DB.g_lis_GV_I[0x21].nValue].nWD_Sel_Mine;
                findseq = XML_DB.lis_CarData[XML_DB.g_lis_GV_I[0x21].nValue].nWD_L_Mine;
                XML_DB.WeaponDetail_Buy_In(XML_DB.g_lis_GV_I[0x21].nValue, g_n_WeaponDeal_Sel_One, g_n_WeaponDeal_Sel_Two, findseq);
            }
        }
        // Runs whether or not a purchase happened, so the panel is always redrawn from saved
        // state.
        XML_DB.GV_Save();
        this.WeaponDetail_Display(this.g_n_WeaponDeal_Sel_One, this.g_n_WeaponDeal_Sel_Two, findseq);
    }

    public void button126_ClickUp(iGUI.iGUIButton caller)
    {
        XML_DB.SndEffect_Play(0);
        this.WeaponDetail_Select();
    }

    public void button127_ClickUp(iGUI.iGUIButton caller)
    {
        XML_DB.SndEffect_Play(0);
        // Plain buy (_type 0, full price).
        this.WeaponDetail_Buy(0);
    }

    public void button128_ClickUp(iGUI.iGUIButton caller)
    {
        XML_DB.SndEffect_Play(0);
        // Alternate buy (_type 1, half price plus [22] cost).
        this.WeaponDetail_Buy(1);
    }

    /// <summary>
    /// Applies the currently selected sequence for the chosen category and sub-slot to the current
    /// car. It copies nWD_Sel_* into nWD_L_* with no charge and no WeaponDetail_Buy_In call, then
    /// saves and redraws like WeaponDetail_Buy.
    /// </summary>
    private void WeaponDetail_Select()
    {
        int g_n_WeaponDeal_Sel_One = this.g_n_WeaponDeal_Sel_One;
        int g_n_WeaponDeal_Sel_Two = this.g_n_WeaponDeal_Sel_Two;
        int findseq = 0;
        if (g_n_WeaponDeal_Sel_One == 0)
        {
            XML_DB.lis_CarData[XML_DB.g_lis_GV_I[33].nValue].nWD_L_Launcher = XML_DB.lis_CarData[XML_DB.g_lis_GV_I[33].nValue].nWD_Sel_Launcher;
            findseq = XML_DB.lis_CarData[XML_DB.g_lis_GV_I[33].nValue].nWD_L_Launcher;
        }
        else if (g_n_WeaponDeal_Sel_One == 1)
        {
            switch (g_n_WeaponDeal_Sel_Two)
            {
                case 0:
                    XML_DB.lis_CarData[XML_DB.g_lis_GV_I[33].nValue].nWD_L_Rocket_SRKM_Ground = XML_DB.lis_CarData[XML_DB.g_lis_GV_I[33].nValue].nWD_Sel_Rocket_SRKM_Ground;
                    findseq = XML_DB.lis_CarData[XML_DB.g_lis_GV_I[33].nValue].nWD_L_Rocket_SRKM_Ground;
                    break;

                case 1:
                    XML_DB.lis_CarData[XML_DB.g_lis_GV_I[33].nValue].nWD_L_Rocket_SRKM_Sky = XML_DB.lis_CarData[XML_DB.g_lis_GV_I[33].nValue].nWD_Sel_Rocket_SRKM_Sky;
                    findseq = XML_DB.lis_CarData[XML_DB.g_lis_GV_I[33].nValue].nWD_L_Rocket_SRKM_Sky;
                    break;

                case 2:
                    XML_DB.lis_CarData[XML_DB.g_lis_GV_I[33].nValue].nWD_L_Rocket_LRKM_Ground = XML_DB.lis_CarData[XML_DB.g_lis_GV_I[33].nValue].nWD_Sel_Rocket_LRKM_Ground;
                    findseq = XML_DB.lis_CarData[XML_DB.g_lis_GV_I[33].nValue].nWD_L_Rocket_LRKM_Ground;
                    break;

                case 3:
                    XML_DB.lis_CarData[XML_DB.g_lis_GV_I[33].nValue].nWD_L_Rocket_LRKM_Sky = XML_DB.lis_CarData[XML_DB.g_lis_GV_I[33].nValue].nWD_Sel_Rocket_LRKM_Sky;
                    findseq = XML_DB.lis_CarData[XML_DB.g_lis_GV_I[33].nValue].nWD_L_Rocket_LRKM_Sky;
                    break;

                case 4:
                    XML_DB.lis_CarData[XML_DB.g_lis_GV_I[33].nValue].nWD_L_Rocket_AntiM_Ground = XML_DB.lis_CarData[XML_DB.g_lis_GV_I[33].nValue].nWD_Sel_Rocket_AntiM_Ground;
                    findseq = XML_DB.lis_CarData[XML_DB.g_lis_GV_I[33].nValue].nWD_L_Rocket_AntiM_Ground;
                    break;

                case 5:
                    XML_DB.lis_CarData[XML_DB.g_lis_GV_I[33].nValue].nWD_L_Rocket_AntiM_Sky = XML_DB.lis_CarData[XML_DB.g_lis_GV_I[33].nValue].nWD_Sel_Rocket_AntiM_Sky;
                    findseq = XML_DB.lis_CarData[XML_DB.g_lis_GV_I[33].nValue].nWD_L_Rocket_AntiM_Sky;
                    break;
            }
        }
        else if (g_n_WeaponDeal_Sel_One == 2)
        {
            XML_DB.lis_CarData[XML_DB.g_lis_GV_I[33].nValue].nWD_L_Gun = XML_DB.lis_CarData[XML_DB.g_lis_GV_I[33].nValue].nWD_Sel_Gun;
            findseq = XML_DB.lis_CarData[XML_DB.g_lis_GV_I[33].nValue].nWD_L_Gun;
        }
        else if (g_n_WeaponDeal_Sel_One == 3)
        {
            XML_DB.lis_CarData[XML_DB.g_lis_GV_I[33].nValue].nWD_L_Mine = XML_DB.lis_CarData[XML_DB.g_lis_GV_I[33].nValue].nWD_Sel_Mine;
            findseq = XML_DB.lis_CarData[XML_DB.g_lis_GV_I[33].nValue].nWD_L_Mine;
        }
        XML_DB.GV_Save();
        this.WeaponDetail_Display(this.g_n_WeaponDeal_Sel_One, this.g_n_WeaponDeal_Sel_Two, findseq);
    }

    public void button129_ClickUp(iGUI.iGUIButton caller)
    {
        XML_DB.SndEffect_Play(0);
        // container10 is enabled before setup_shop_item_detail_show so the detail view is filled
        // while visible. Buttons 129–133 differ only in the item index, 4 through 8.
        this.container10.setEnabled(true);
        this.setup_shop_item_detail_show(4);
    }

    public void button130_ClickUp(iGUI.iGUIButton caller)
    {
        XML_DB.SndEffect_Play(0);
        this.container10.setEnabled(true);
        this.setup_shop_item_detail_show(5);
    }

    public void button131_ClickUp(iGUI.iGUIButton caller)
    {
        XML_DB.SndEffect_Play(0);
        this.container10.setEnabled(true);
        this.setup_shop_item_detail_show(6);
    }

    public void button132_ClickUp(iGUI.iGUIButton caller)
    {
        XML_DB.SndEffect_Play(0);
        this.container10.setEnabled(true);
        this.setup_shop_item_detail_show(7);
    }

    public void button133_ClickUp(iGUI.iGUIButton caller)
    {
        XML_DB.SndEffect_Play(0);
        this.container10.setEnabled(true);
        this.setup_shop_item_detail_show(8);
    }

    /// <summary>
    /// Commits the track slider through Sel_Track_Slider, then runs two Scene_Action calls that
    /// share the first name ([0x4f]) and use [80] then [0x51] as the second.
    /// </summary>
    public void intHorizontalSlider1_DragEnd(iGUI.iGUIIntHorizontalSlider caller)
    {
        this.Sel_Track_Slider();
        this.Scene_Action(XML_DB.g_lis_BaseValue_S[0x4f].sValue, XML_DB.g_lis_BaseValue_S[80].sValue);
        this.Scene_Action(XML_DB.g_lis_BaseValue_S[0x4f].sValue, XML_DB.g_lis_BaseValue_S[0x51].sValue);
    }

    /// <summary>
    /// Switches the shown car to the slider position. The slider is 1-based and the car index in
    /// g_lis_GV_I[33] is 0-based, so slider value 3 selects car 2.
    /// </summary>
    public void intHorizontalSlider2_DragEnd(iGUI.iGUIIntHorizontalSlider caller)
    {
        print("slider2");
        // The name is built from the prefix in [78] plus the old index and hidden before the index
        // changes. Swapping these steps would hide the new car instead of the old one.
        string tmp = XML_DB.g_lis_BaseValue_S[78].sValue + XML_DB.g_lis_GV_I[33].nValue;
        this.Show_Car(tmp, false);
        // All four arrow images are re-enabled first, and the checks below turn off only the pair
        // at an end. This way a pair hidden earlier comes back once the index leaves that end.
        this.image142.setEnabled(true);
        this.image287.setEnabled(true);
        this.image143.setEnabled(true);
        this.image288.setEnabled(true);
        XML_DB.g_lis_GV_I[33].nValue = (int) (this.intHorizontalSlider2.value - 1f);
        // At index 0 the images 142/287 are hidden. With 5 cars, index 4 (Count − 1) hides
        // 143/288.
        if (XML_DB.g_lis_GV_I[33].nValue <= 0)
        {
            this.image142.setEnabled(false);
            this.image287.setEnabled(false);
        }
        if (XML_DB.g_lis_GV_I[33].nValue >= (XML_DB.lis_CarData.Count - 1))
        {
            this.image143.setEnabled(false);
            this.image288.setEnabled(false);
        }
        string orgname = XML_DB.g_lis_BaseValue_S[78].sValue + XML_DB.g_lis_GV_I[33].nValue;
        this.Show_Car(orgname, true);
        // After the new car is shown, the car data, two Car_Action calls, full detail panel and
        // skin are refreshed in that order.
        this.sel_car();
        this.Car_Action(XML_DB.g_lis_BaseValue_S[0x4f].sValue, XML_DB.g_lis_BaseValue_S[80].sValue);
        this.Car_Action(XML_DB.g_lis_BaseValue_S[0x4f].sValue, XML_DB.g_lis_BaseValue_S[0x51].sValue);
        this.CarDetail_Display_FULL();
        this.Car_Skin_Init();
    }

    /// <summary>
    /// Chooses which text row the coin-purchase labels use. Platform ID 4 reads row 4 and every
    /// other platform reads row 0.
    /// </summary>
    private void AddCoins_Label_Update()
    {
        int g_n_ItemText_index = 0;
        if (XML_DB.g_n_PlatformID == 4)
        {
            g_n_ItemText_index = 4;
        }
        this.button35.label.text = this.XML_Get_ITEM_Text("button35", g_n_ItemText_index);
        this.button36.label.text = this.XML_Get_ITEM_Text("button36", g_n_ItemText_index);
        this.button37.label.text = this.XML_Get_ITEM_Text("button37", g_n_ItemText_index);
        this.button38.label.text = this.XML_Get_ITEM_Text("button38", g_n_ItemText_index);
        this.button39.label.text = this.XML_Get_ITEM_Text("button39", g_n_ItemText_index);
        this.label118.label.text = this.XML_Get_ITEM_Text("label118", g_n_ItemText_index);
    }

    /// <summary>
    /// Previews body colour nClrID on the current car through Change_Car_Skin. button95 is enabled
    /// only when the pick differs from the stored nColor, so choosing the colour already saved
    /// leaves it disabled.
    /// </summary>
    private void BodyColorImage(int nClrID)
    {
        this.Car_Color_Action(0);
        XML_DB.SndEffect_Play(0);
        this.Change_Car_Skin(nClrID);
        if (XML_DB.lis_CarData[XML_DB.g_lis_GV_I[33].nValue].nColor != nClrID)
        {
            this.button95.setEnabled(true);
        }
        else
        {
            this.button95.setEnabled(false);
        }
    }

    public void image260_Click(iGUI.iGUIImage caller)
    {
        // Images 260–282 map to colour IDs 4–26 (image number minus 256).
        this.BodyColorImage(4);
    }

    public void image261_Click(iGUI.iGUIImage caller)
    {
        this.BodyColorImage(5);
    }

    public void image262_Click(iGUI.iGUIImage caller)
    {
        this.BodyColorImage(6);
    }

    public void image263_Click(iGUI.iGUIImage caller)
    {
        this.BodyColorImage(7);
    }

    public void image264_Click(iGUI.iGUIImage caller)
    {
        this.BodyColorImage(8);
    }

    public void image265_Click(iGUI.iGUIImage caller)
    {
        this.BodyColorImage(9);
    }

    public void image266_Click(iGUI.iGUIImage caller)
    {
        this.BodyColorImage(10);
    }

    public void image267_Click(iGUI.iGUIImage caller)
    {
        this.BodyColorImage(11);
    }

    public void image268_Click(iGUI.iGUIImage caller)
    {
        this.BodyColorImage(12);
    }

    public void image269_Click(iGUI.iGUIImage caller)
    {
        this.BodyColorImage(13);
    }

    public void image270_Click(iGUI.iGUIImage caller)
    {
        this.BodyColorImage(14);
    }

    public void image271_Click(iGUI.iGUIImage caller)
    {
        this.BodyColorImage(15);
    }

    public void image272_Click(iGUI.iGUIImage caller)
    {
        this.BodyColorImage(16);
    }

    public void image273_Click(iGUI.iGUIImage caller)
    {
        this.BodyColorImage(17);
    }

    public void image274_Click(iGUI.iGUIImage caller)
    {
        this.BodyColorImage(18);
    }

    public void image275_Click(iGUI.iGUIImage caller)
    {
        this.BodyColorImage(19);
    }

    public void image276_Click(iGUI.iGUIImage caller)
    {
        this.BodyColorImage(20);
    }

    public void image277_Click(iGUI.iGUIImage caller)
    {
        this.BodyColorImage(21);
    }

    public void image278_Click(iGUI.iGUIImage caller)
    {
        this.BodyColorImage(22);
    }

    public void image279_Click(iGUI.iGUIImage caller)
    {
        this.BodyColorImage(23);
    }

    public void image280_Click(iGUI.iGUIImage caller)
    {
        this.BodyColorImage(24);
    }

    public void image281_Click(iGUI.iGUIImage caller)
    {
        this.BodyColorImage(25);
    }

    public void image282_Click(iGUI.iGUIImage caller)
    {
        this.BodyColorImage(26);
    }

    public void button134_ClickUp(iGUI.iGUIButton caller)
    {
        XML_DB.SndEffect_Play(0);
        // Buttons 134, 135 and 136 store 0, 1 and 2 in g_lis_GV_I[9], then all swap container16
        // for container7.
        XML_DB.g_lis_GV_I[9].nValue = 0;
        this.container16.setEnabled(false);
        this.container7.setEnabled(true);
    }

    public void button135_ClickUp(iGUI.iGUIButton caller)
    {
        XML_DB.SndEffect_Play(0);
        XML_DB.g_lis_GV_I[9].nValue = 1;
        this.container16.setEnabled(false);
        this.container7.setEnabled(true);
    }

    public void button136_ClickUp(iGUI.iGUIButton caller)
    {
        XML_DB.SndEffect_Play(0);
        XML_DB.g_lis_GV_I[9].nValue = 2;
        this.container16.setEnabled(false);
        this.container7.setEnabled(true);
    }

    /// <summary>
    /// Closes container16 and disables buttons 29 and 89, then returns to the page it came from. If
    /// g_str_last_page matches [129], container2 opens. Otherwise container11 opens, plus one of
    /// containers 12–14 chosen by g_lis_GV_I[50] = 1–3. Any other value opens only container11.
    /// </summary>
    public void button137_ClickUp(iGUI.iGUIButton caller)
    {
        XML_DB.SndEffect_Play(0);
        this.container16.setEnabled(false);
        this.button29.setEnabled(false);
        this.button89.setEnabled(false);
        // The cast wraps g_str_last_page as an ObscuredString before it is compared with the
        // stored string.
        if ((ObscuredString)this.g_str_last_page == XML_DB.g_lis_BaseValue_S[129].sValue)
        {
            this.container2.setEnabled(true);
        }
        else
        {
            this.container11.setEnabled(true);
            switch (XML_DB.g_lis_GV_I[50].nValue)
            {
                case 1:
                    this.container12.setEnabled(true);
                    break;

                case 2:
                    this.container13.setEnabled(true);
                    break;

                case 3:
                    this.container14.setEnabled(true);
                    break;
            }
        }
    }

    /// <summary>
    /// Starts a cloud backup. Offline, it shows text 7 and stops. Online, it shows text 0, reloads
    /// user data, and only if Act_Check_Valid_ID passes does it start Cloud_Backup. When the ID
    /// check fails, label226 keeps text 0.
    /// </summary>
    public void button140_ClickUp(iGUI.iGUIButton caller)
    {
        XML_DB.SndEffect_Play(0);
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            this.label226.label.text = this.XML_Get_ITEM_Text("label226", 7);
        }
        else
        {
            this.label226.label.text = this.XML_Get_ITEM_Text("label226", 0);
            welvitra_fb_work.Act_LoadUserData();
            if (welvitra_fb_work.Act_Check_Valid_ID())
            {
                base.StartCoroutine(this.Cloud_Backup());
                // The button is disabled once the coroutine starts, so another press cannot start
                // a second upload while this one runs.
                this.button140.setEnabled(false);
                this.label226.label.text = this.XML_Get_ITEM_Text("label226", 1);
            }
        }
    }

    /// <summary>
    /// Restore counterpart of button140: same offline and ID checks, but it starts Cloud_Restore
    /// and shows text 3.
    /// </summary>
    public void button141_ClickUp(iGUI.iGUIButton caller)
    {
        XML_DB.SndEffect_Play(0);
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            this.label226.label.text = this.XML_Get_ITEM_Text("label226", 7);
        }
        else
        {
            this.label226.label.text = this.XML_Get_ITEM_Text("label226", 0);
            welvitra_fb_work.Act_LoadUserData();
            if (welvitra_fb_work.Act_Check_Valid_ID())
            {
                base.StartCoroutine(this.Cloud_Restore());
                this.button141.setEnabled(false);
                this.label226.label.text = this.XML_Get_ITEM_Text("label226", 3);
            }
        }
    }

    /// <summary>
    /// Closes container37, makes container2 respond to input again and asks welvitra_adv_work to
    /// show its banner.
    /// </summary>
    public void button142_ClickUp(iGUI.iGUIButton caller)
    {
        XML_DB.SndEffect_Play(0);
        this.container37.setEnabled(false);
        this.container2.passive = false;
        welvitra_adv_work.Act_Show_Banner();
    }

    /// <summary>
    /// Uploads the serialized values from Data_Int_set_Get with the user ID and a hash. The hash is
    /// the lowercase Md5Sum of ID + data + the string at [0xeb], so the same three values must be
    /// joined in the same order for the hash to match them. The coroutine pauses at the yield until
    /// the request finishes.
    /// </summary>
    private IEnumerator Cloud_Backup()
    {
        string strDataInfo = XML_DB.Data_Int_set_Get();
        welvitra_fb_work.g_str_User_ID = welvitra_fb_work.Act_Get_ID();
        string hashtext = this.Md5Sum(welvitra_fb_work.g_str_User_ID + strDataInfo + XML_DB.g_lis_BaseValue_S[0xeb].sValue).ToLower();
        WWWForm form = new WWWForm();
        form.AddField("FBID", welvitra_fb_work.g_str_User_ID);
        form.AddField("datainfo", strDataInfo);
        form.AddField("hash", hashtext);
        WWW www = new WWW("https://www.gameserver.example/app_db/aorrdx/dataBackup.php", form);
        yield return www;
        print(www.text);
        // A reply containing "000P" or "001P" counts as success (text 2). Any other reply,
        // including an empty one, shows text 5.
        if (www.text.Contains("000P") || www.text.Contains("001P"))
        {
            this.label226.label.text = this.XML_Get_ITEM_Text("label226", 2);
        }
        else
        {
            this.label226.label.text = this.XML_Get_ITEM_Text("label226", 5);
        }
    }

    /// <summary>
    /// Requests saved data for the user ID, with the hash taken over ID + [0xeb] only. A reply with
    /// "Done0" applies the data and refreshes the scene. A reply with "Done" but not "Done0" shows
    /// text 6. A reply without "Done" leaves label226 as button141 set it.
    /// </summary>
    private IEnumerator Cloud_Restore()
    {
        welvitra_fb_work.g_str_User_ID = welvitra_fb_work.Act_Get_ID();
        string hashtext = this.Md5Sum(welvitra_fb_work.g_str_User_ID + XML_DB.g_lis_BaseValue_S[0xeb].sValue).ToLower();
        WWWForm form = new WWWForm();
        form.AddField("FBID", welvitra_fb_work.g_str_User_ID);
        form.AddField("hash", hashtext);
        WWW www = new WWW("https://www.gameserver.example/app_db/aorrdx/dataRestore.php", form);
        yield return www;
        print(www.text);
        if (www.text.Contains("Done"))
        {
            // "Done" is tested first because "Done0" contains it, so the outer test separates
            // replies that have neither.
            if (www.text.Contains("Done0"))
            {
                // The reply is split on '%' and the third field (index 2) holds the data. A reply
                // with fewer than three fields makes the Datalist[2] access throw.
                string[] Datalist = www.text.Split(new char[] { '%' });
                int count = 0;
                while (count < Datalist.Length)
                {
                    print(Datalist[count]);
                    count++;
                }
                XML_DB.Data_Int_set_To(Datalist[2]);
                // Recomputes the coin hash from the restored g_lis_GV_I[0] plus [0xeb] and writes
                // it with ES2 under the key in [0x106]. This keeps the stored hash in step with
                // the new balance.
                string strTmpHash = this.Md5Sum(XML_DB.g_lis_GV_I[0].nValue + XML_DB.g_lis_BaseValue_S[0xeb].sValue).ToLower();
                XML_DB.g_strHashCoin = strTmpHash;
                ES2.Save<string>(XML_DB.g_strHashCoin, XML_DB.g_lis_BaseValue_S[0x106].sValue);
                print("load ");
                // g_strUDID is set from device model, graphics device name and vendor, so the
                // saved data carries this device's values rather than those from the backup.
                string strTmpUDID = SystemInfo.deviceModel + SystemInfo.graphicsDeviceName + SystemInfo.graphicsDeviceVendor;
                XML_DB.g_strUDID = strTmpUDID;
                XML_DB.GV_Save();
                string orgname = string.Empty;
                count = 0;
                // Every car is hidden first because the restored index may differ from the car now
                // on screen. intHorizontalSlider2_DragEnd hides only the car at the index it
                // reads, which by now is the restored one.
                while (count < XML_DB.g_lis_Car.Count)
                {
                    orgname = XML_DB.g_lis_BaseValue_S[78].sValue + count;
                    this.Show_Car(orgname, false);
                    count++;
                }
                // setValueSilent moves each slider without raising its event, and the DragEnd
                // handler is then called directly. Sliders are 1-based, so a restored index of 0
                // becomes slider value 1.
                this.intHorizontalSlider2.setValueSilent((int)XML_DB.g_lis_GV_I[33].nValue + 1);
                this.intHorizontalSlider2_DragEnd(this.intHorizontalSlider2);
                this.intHorizontalSlider1.setValueSilent((int)XML_DB.g_lis_GV_I[51].nValue + 1);
                this.intHorizontalSlider1_DragEnd(this.intHorizontalSlider1);
                this.Update_Label_moeny_now();
                this.label226.label.text = this.XML_Get_ITEM_Text("label226", 4);
            }
            else
            {
                this.label226.label.text = this.XML_Get_ITEM_Text("label226", 6);
            }
        }
    }

    /// <summary>
    /// Updates the container38 panel while it is enabled. Offline, it shows text 2, disables
    /// button143 and clears g_b_Internet.
    /// </summary>
    private void Check_Connection_EnB()
    {
        if (this.container38.enabled)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                this.label227.label.text = this.XML_Get_ITEM_Text("label227", 2);
                this.button143.setEnabled(false);
                this.g_b_Internet = false;
            }
            else
            {
                // On the first check after going online, g_f_Time2ReloadInterAdv is reset to 2 so
                // the countdown below starts again.
                if (!this.g_b_Internet)
                {
                    this.g_b_Internet = true;
                    welvitra_adv_work.g_f_Time2ReloadInterAdv = 2f;
                }
                // Once g_b_Adv_Click_Done is set, the label and button143 are left as they are.
                if (!this.g_b_Adv_Click_Done)
                {
                    if (welvitra_adv_work.g_f_Time2ReloadInterAdv < 5f)
                    {
                        // Shows the seconds left until the value reaches 5, rounded by "F0".
                        // Example: a value of 2 shows "(3)", and 3.6 gives 1.4, shown as "(1)". At
                        // 5 or more, button143 is enabled.
                        float nTime = 5f - welvitra_adv_work.g_f_Time2ReloadInterAdv;
                        this.label227.label.text = this.XML_Get_ITEM_Text("label227", 3) + " (" + nTime.ToString("F0") + ")";
                        this.button143.setEnabled(false);
                    }
                    else
                    {
                        this.label227.label.text = this.XML_Get_ITEM_Text("label227", 0);
                        this.button143.setEnabled(true);
                    }
                }
            }
        }
    }
}
