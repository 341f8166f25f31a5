/*
 * Runs the buy screens for cars, car colors and tracks. Each method has two modes: a refresh mode
 * rewrites button labels and sets enabled/passive states from the selected item's price string,
 * and a buy mode checks balances, deducts the price and unlocks the item. The selected car index
 * comes from g_lis_GV_I[33] and the selected track index from g_lis_GV_I[51]. Balances are read
 * from GV_I[0], [22] and [23], and price fields are underscore-separated integers parsed with
 * int.Parse. After a car or track purchase, the buy mode saves through XML_DB.GV_Save and then
 * calls its own refresh mode again so the buttons match the new lock state.
 */
using UnityEngine;
using iGUI;
using System.Xml.Serialization;


public partial class iGUICode_World : MonoBehaviour {

	
//----------------------------------------------------------
	void Car_Color_Action(int _Act)
	{
		if(_Act==0)
		{
		
			// The label is the item text, a line break, nP in "c0" currency format, the separator
			// string BaseValue_S[70], and then the second field exactly as written.
			string nStr=XML_Get_ITEM_Text("button95",0);
		
			string [] strParams;
			string strValue;
			int nP,nFreePlayPoint;

			// GV_I[33] indexes both g_lis_Car and lis_CarData with no bounds check, so the two
			// lists must line up by car index.
			strValue=(string)XML_DB.g_lis_Car[(int)XML_DB.g_lis_GV_I[33].nValue].strColor_P;

			strParams = strValue.Split('_');
			
			// int.Parse throws if a field is not an integer, and a string with fewer than two
			// fields throws when strParams[1] is read.
			nP=int.Parse(strParams[0]);
			nFreePlayPoint=int.Parse( strParams[1]);
			
			button95.label.text=nStr+"\n"+nP.ToString("c0")+(string)XML_DB.g_lis_BaseValue_S[70].sValue+strParams[1];
			
			// Either shortfall makes the button passive. With balances 6000 and 3 against
			// "5000_4", the check 3>=4 fails, so button95 stays passive.
			if((int)XML_DB.g_lis_GV_I[0].nValue>=nP&&(int)XML_DB.g_lis_GV_I[22].nValue>=nFreePlayPoint)
				button95.passive=false;
			
			else
				button95.passive=true;
		
		}
		
		if(_Act==1)
		{


			string strValue;
			int nP,nFreePlayPoint;

			strValue=(string)XML_DB.g_lis_Car[(int)XML_DB.g_lis_GV_I[33].nValue].strColor_P;
		
			string [] strParams = strValue.Split('_');

			nP=int.Parse(strParams[0]);
			nFreePlayPoint=int.Parse( strParams[1]);
			
			// Buying also requires nP>=3000 and nFreePlayPoint>=3, which the refresh branch does
			// not test. A price such as "2000_1" can therefore show an active button and still not
			// complete here.
			if((int)XML_DB.g_lis_GV_I[0].nValue>=nP&&(int)XML_DB.g_lis_GV_I[22].nValue>=nFreePlayPoint&&nP>=3000&&nFreePlayPoint>=3)
			{
				// valueAdd gets the negated price. GV_I[22] and the stored color change only when
				// it returns true, so a failed deduction changes neither.
				if(XML_DB.valueAdd(-nP))
				{
					XML_DB.g_lis_GV_I[22].nValue-=nFreePlayPoint;
				
					// Stores g_n_Cur_Sel_Car_Color on the selected car's data before GV_Save
					// persists it.
					XML_DB.lis_CarData[(int)XML_DB.g_lis_GV_I[33].nValue].nColor=g_n_Cur_Sel_Car_Color;
				
					XML_DB.GV_Save();
				
					button95.setEnabled(false);
				}
			
			}
		
			// Runs whether or not the purchase succeeded.
			Update_Label_moeny_now();
		}
}
	
	
//----------------------------------------------------------
	
	void Car_Action(string _actType,string _PriceType)
	{
		// _actType equal to BaseValue_S[79] means refresh and BaseValue_S[114] means buy.
		// _PriceType picks the price: [80] is the plain Price, [81] is Price_PLAY, [181] is
		// PriceT0, [182] is PriceT1 and [183] is Price shown without currency format. Button66
		// carries Price and PriceT0, and button67 carries the others.
		string [] strParams;
		string strValue;
		
		string nStr;
		
		int nP,nFreePlayPoint,nPr;
		
		if(_actType==(string)XML_DB.g_lis_BaseValue_S[79].sValue)
		{
			nStr=XML_Get_ITEM_Text("button66",0);
			
			// PriceT0 has three fields, "money_points_FBs". The third field is checked against
			// GV_I[23] and shown after " FBs: ".
			if(_PriceType==(string)XML_DB.g_lis_BaseValue_S[181].sValue)
			{
				strValue=(string)XML_DB.g_lis_Car[(int)XML_DB.g_lis_GV_I[33].nValue].PriceT0;
				
				strParams = strValue.Split('_');
				
				button66.label.text=nStr+" $"+strParams[0]+(string)XML_DB.g_lis_BaseValue_S[70].sValue+strParams[1]+" FBs: "+strParams[2];
			}
			else if(_PriceType==(string)XML_DB.g_lis_BaseValue_S[182].sValue)
			{
				strValue=(string)XML_DB.g_lis_Car[(int)XML_DB.g_lis_GV_I[33].nValue].PriceT1;
				
				strParams = strValue.Split('_');
				
				button67.label.text=nStr+" $"+strParams[0]+(string)XML_DB.g_lis_BaseValue_S[70].sValue+strParams[1];
			}
			
			else if(_PriceType==(string)XML_DB.g_lis_BaseValue_S[183].sValue)
			{
				// Only relabels button67. None of the enable/passive blocks below handle this
				// price type.
				button67.label.text=nStr+" $"+((int)XML_DB.g_lis_Car[(int)XML_DB.g_lis_GV_I[33].nValue].Price).ToString();
			}
			
			else if(_PriceType==(string)XML_DB.g_lis_BaseValue_S[80].sValue)
			{
				button66.label.text=nStr+" "+((int)XML_DB.g_lis_Car[(int)XML_DB.g_lis_GV_I[33].nValue].Price).ToString("c0");
			}
			
			else if(_PriceType==(string)XML_DB.g_lis_BaseValue_S[81].sValue)
			{
				strValue=(string)XML_DB.g_lis_Car[(int)XML_DB.g_lis_GV_I[33].nValue].Price_PLAY;
				
				strParams = strValue.Split('_');
				
				nP=int.Parse(strParams[0]);
				
				button67.label.text=nStr+" "+nP.ToString("c0")+(string)XML_DB.g_lis_BaseValue_S[70].sValue+strParams[1];
			}
			
			// The buy path sets nLock to 0, and this branch then hides every purchase control. The
			// three lock branches exclude each other by nLock and EnB; an nLock other than 0 or 1
			// leaves the controls as they were.
			if(XML_DB.lis_CarData[(int)XML_DB.g_lis_GV_I[33].nValue].nLock==0)
			{
				button31.setEnabled(false);
				button66.setEnabled(false);
				button67.setEnabled(false);
				label122.setEnabled(false);
				button32.setEnabled(false);

			}
			
			// Locked with EnB 1: only button31 is shown and all buy controls stay off.
			if(XML_DB.lis_CarData[(int)XML_DB.g_lis_GV_I[33].nValue].nLock==1&&XML_DB.g_lis_Car[(int)XML_DB.g_lis_GV_I[33].nValue].EnB==1)
			{
				button31.setEnabled(true);
				button66.setEnabled(false);
				button67.setEnabled(false);
				label122.setEnabled(false);
				button32.setEnabled(false);

			}
			
			// Locked with EnB 0: each price-type block first enables its button as passive. It
			// clears passive only when every balance covers the price and nP is above zero, so a
			// zero price stays passive.
			if(XML_DB.lis_CarData[(int)XML_DB.g_lis_GV_I[33].nValue].nLock==1&&XML_DB.g_lis_Car[(int)XML_DB.g_lis_GV_I[33].nValue].EnB==0)
			{
				button31.setEnabled(false);
				
				// g_b_Hide_Add_Button keeps button32 off. Nothing here turns it off when the flag
				// is set; it keeps its earlier state.
				if(!g_b_Hide_Add_Button)
					button32.setEnabled(true);


				if(_PriceType==(string)XML_DB.g_lis_BaseValue_S[80].sValue)
				{
					button66.setEnabled(true);
					button66.passive=true;
					
					if((int)XML_DB.g_lis_GV_I[0].nValue>=(int)XML_DB.g_lis_Car[(int)XML_DB.g_lis_GV_I[33].nValue].Price)
					{
						if((int)XML_DB.g_lis_Car[(int)XML_DB.g_lis_GV_I[33].nValue].Price>0)
							button66.passive=false;

					}
				}
				
				if(_PriceType==(string)XML_DB.g_lis_BaseValue_S[81].sValue)
				{
					button67.passive=true;
					button67.setEnabled(true);
					
					label122.setEnabled(true);
					
					strValue=(string)XML_DB.g_lis_Car[(int)XML_DB.g_lis_GV_I[33].nValue].Price_PLAY;
					
					strParams = strValue.Split('_');
					
					nP=int.Parse(strParams[0]);
					nFreePlayPoint=int.Parse( strParams[1]);
					
					if((int)XML_DB.g_lis_GV_I[0].nValue>=nP&&
					   (int)XML_DB.g_lis_GV_I[22].nValue>=nFreePlayPoint)
					{
							
						if(nP>0)
						{
							button67.passive=false;
							
							// Button66 is not set in this call for this price type, so label122
							// follows whatever state earlier calls left on button66.
							if(button66.enabled)
							{
								label122.setEnabled(true);
							}
							else
							{
								label122.setEnabled(false);
							}
						}

					}
				}
				
				if(_PriceType==(string)XML_DB.g_lis_BaseValue_S[181].sValue)
				{
					button66.setEnabled(true);
					button66.passive=true;
					
					strValue=(string)XML_DB.g_lis_Car[(int)XML_DB.g_lis_GV_I[33].nValue].PriceT0;
					
					strParams = strValue.Split('_');
					
					nP=int.Parse(strParams[0]);
					nFreePlayPoint=int.Parse( strParams[1]);
					nPr=int.Parse( strParams[2]);
					
					if((int)XML_DB.g_lis_GV_I[0].nValue>=nP&&
					   (int)XML_DB.g_lis_GV_I[22].nValue>=nFreePlayPoint&&
					   (int)XML_DB.g_lis_GV_I[23].nValue>=nPr
					   )
					{
						if(nP>0)
							button66.passive=false;

					}
				}
				
				if(_PriceType==(string)XML_DB.g_lis_BaseValue_S[182].sValue)
				{
					button67.passive=true;
					button67.setEnabled(true);
					
					label122.setEnabled(true);
					
					strValue=(string)XML_DB.g_lis_Car[(int)XML_DB.g_lis_GV_I[33].nValue].PriceT1;
					
					strParams = strValue.Split('_');
					
					nP=int.Parse(strParams[0]);
					nFreePlayPoint=int.Parse( strParams[1]);
					
					if((int)XML_DB.g_lis_GV_I[0].nValue>=nP&&
					   (int)XML_DB.g_lis_GV_I[22].nValue>=nFreePlayPoint)
					{
						if(nP>0)
						{
							button67.passive=false;
							
							if(button66.enabled)
							{
								label122.setEnabled(true);
							}
							else
							{
								label122.setEnabled(false);
							}
						}
					}
				}
				
				// Runs after the price blocks, so MADC 1 hides button66 and label122 even if a
				// block above just enabled them.
				if(XML_DB.lis_CarData[(int)XML_DB.g_lis_GV_I[33].nValue].nLock==1&&XML_DB.g_lis_Car[(int)XML_DB.g_lis_GV_I[33].nValue].MADC==1)
				{
					button66.setEnabled(false);
					label122.setEnabled(false);
				}


			}
			
		}
		
		// Button32 is enabled before the lock check, so it is set even for an owned car.
		if(_actType==(string)XML_DB.g_lis_BaseValue_S[114].sValue)
		{
			if(!g_b_Hide_Add_Button)
				button32.setEnabled(true);

			
			// Only a locked car can be bought. Each price-type block rechecks the balances and
			// calls valueAdd, and subtracts the other balances only if valueAdd succeeds.
			if(XML_DB.lis_CarData[(int)XML_DB.g_lis_GV_I[33].nValue].nLock==1)
			{
				if(_PriceType==(string)XML_DB.g_lis_BaseValue_S[80].sValue)
				{
					if((int)XML_DB.g_lis_GV_I[0].nValue>=(int)XML_DB.g_lis_Car[(int)XML_DB.g_lis_GV_I[33].nValue].Price)
					{
						if((int)XML_DB.g_lis_Car[(int)XML_DB.g_lis_GV_I[33].nValue].Price>0)
						{
							if(XML_DB.valueAdd(-(int)XML_DB.g_lis_Car[(int)XML_DB.g_lis_GV_I[33].nValue].Price))
							{
								XML_DB.lis_CarData[(int)XML_DB.g_lis_GV_I[33].nValue].nLock=0;
							
								// GV_I[29] goes up by one per car bought, whichever price type
								// paid.
								XML_DB.g_lis_GV_I[29].nValue+=1;
							
								XML_DB.GV_Save();
							
								// Car purchases pass 2 to RankInputShow and track purchases pass
								// 1, each after GV_Save.
								RankInputShow(2);
							}
						}

					}
				}
				
				if(_PriceType==(string)XML_DB.g_lis_BaseValue_S[81].sValue)
				{
					strValue=(string)XML_DB.g_lis_Car[(int)XML_DB.g_lis_GV_I[33].nValue].Price_PLAY;
					
					strParams = strValue.Split('_');
					
					nP=int.Parse(strParams[0]);
					nFreePlayPoint=int.Parse( strParams[1]);
					
					if((int)XML_DB.g_lis_GV_I[0].nValue>=nP&&(int)XML_DB.g_lis_GV_I[22].nValue>=nFreePlayPoint)
					{
						if(nP>0)
						{
							if(XML_DB.valueAdd(-nP))
							{
								XML_DB.g_lis_GV_I[22].nValue-=nFreePlayPoint;

								XML_DB.lis_CarData[(int)XML_DB.g_lis_GV_I[33].nValue].nLock=0;
								
								XML_DB.g_lis_GV_I[29].nValue+=1;
								
								XML_DB.GV_Save();
								
								RankInputShow(2);
							}

						}

					}
				}
				
				if(_PriceType==(string)XML_DB.g_lis_BaseValue_S[181].sValue)
				{
					strValue=(string)XML_DB.g_lis_Car[(int)XML_DB.g_lis_GV_I[33].nValue].PriceT0;
					
					strParams = strValue.Split('_');
					
					nP=int.Parse(strParams[0]);
					nFreePlayPoint=int.Parse( strParams[1]);
					nPr=int.Parse( strParams[2]);
					
					if((int)XML_DB.g_lis_GV_I[0].nValue>=nP&&(int)XML_DB.g_lis_GV_I[22].nValue>=nFreePlayPoint&&(int)XML_DB.g_lis_GV_I[23].nValue>=nPr)
					{
						if(nP>0)
						{
							if(XML_DB.valueAdd(-nP))
							{
								XML_DB.g_lis_GV_I[22].nValue-=nFreePlayPoint;
								// PriceT0 is the only price type that also spends the GV_I[23]
								// balance.
								XML_DB.g_lis_GV_I[23].nValue-=nPr;

								XML_DB.lis_CarData[(int)XML_DB.g_lis_GV_I[33].nValue].nLock=0;
								
								XML_DB.g_lis_GV_I[29].nValue+=1;
								
								XML_DB.GV_Save();
								
								RankInputShow(2);
							}

						}

					}
				}
				
				if(_PriceType==(string)XML_DB.g_lis_BaseValue_S[182].sValue)
				{
					strValue=(string)XML_DB.g_lis_Car[(int)XML_DB.g_lis_GV_I[33].nValue].PriceT1;
					
					strParams = strValue.Split('_');
					
					nP=int.Parse(strParams[0]);
					nFreePlayPoint=int.Parse( strParams[1]);
					
					if((int)XML_DB.g_lis_GV_I[0].nValue>=nP&&(int)XML_DB.g_lis_GV_I[22].nValue>=nFreePlayPoint)
					{
						if(nP>0)
						{
							if(XML_DB.valueAdd(-nP))
							{
								XML_DB.g_lis_GV_I[22].nValue-=nFreePlayPoint;
								
								XML_DB.lis_CarData[(int)XML_DB.g_lis_GV_I[33].nValue].nLock=0;
								
								XML_DB.g_lis_GV_I[29].nValue+=1;
								
								XML_DB.GV_Save();
								
								RankInputShow(2);
							}

						}
						
					}
				}
				
				
				// Re-runs the refresh mode with the same price type so the buttons reflect the new
				// nLock. This runs even if the purchase failed, as long as the car was locked; the
				// money label and sel_car follow.
				Car_Action((string)XML_DB.g_lis_BaseValue_S[79].sValue,_PriceType);
				
				Update_Label_moeny_now();
				
				
				sel_car();
			}
		}
}
	
	
//----------------------------------------------------------
	
	void Scene_Action(string _actType,string _PriceType)
	
	{

		// Logs the selected track index from GV_I[51] on every call.
		print("track selection "+XML_DB.g_lis_GV_I[51].nValue);

		// Mirrors Car_Action for tracks, using button68/button69/label123, with button16/label16
		// added for owned and blocked states. The lock branches and the [80] label first check
		// that the index is below g_lis_Scene.Count; the other label branches index without that
		// check.
		string [] strParams;
		string strValue;
		string nStr;
		int nP,nFreePlayPoint,nPr;
		
		if(_actType==(string)XML_DB.g_lis_BaseValue_S[79].sValue)
		{
			nStr=XML_Get_ITEM_Text("button68",0);
			
			if(_PriceType==(string)XML_DB.g_lis_BaseValue_S[181].sValue)
			{
				strValue=(string)XML_DB.g_lis_Scene[(int)XML_DB.g_lis_GV_I[51].nValue].PriceT0;
				
				strParams = strValue.Split('_');
				
				button68.label.text=nStr+" $"+strParams[0]+(string)XML_DB.g_lis_BaseValue_S[70].sValue+strParams[1]+" FBs: "+strParams[2];
			}
			else if(_PriceType==(string)XML_DB.g_lis_BaseValue_S[182].sValue)
			{
				strValue=(string)XML_DB.g_lis_Scene[(int)XML_DB.g_lis_GV_I[51].nValue].PriceT1;
				
				strParams = strValue.Split('_');
				
				button69.label.text=nStr+" $"+strParams[0]+(string)XML_DB.g_lis_BaseValue_S[70].sValue+strParams[1];
			}
			else if(_PriceType==(string)XML_DB.g_lis_BaseValue_S[80].sValue)
			{
				// Skips the label when the index is past the end of g_lis_Scene, which would
				// otherwise throw.
				if((int)XML_DB.g_lis_GV_I[51].nValue<XML_DB.g_lis_Scene.Count)
					button68.label.text=nStr+" "+((int)XML_DB.g_lis_Scene[(int)XML_DB.g_lis_GV_I[51].nValue].Price).ToString("c0");
			}
			else if(_PriceType==(string)XML_DB.g_lis_BaseValue_S[81].sValue)
			{
				strValue=(string)XML_DB.g_lis_Scene[(int)XML_DB.g_lis_GV_I[51].nValue].Price_PLAY;
				
				strParams = strValue.Split('_');
				
				nP=int.Parse(strParams[0]);
				
				button69.label.text=nStr+" "+nP.ToString("c0")+(string)XML_DB.g_lis_BaseValue_S[70].sValue+strParams[1];
			}
			
			// Owned track: button16 is the only control turned on.
			if((int)XML_DB.g_lis_GV_I[51].nValue<XML_DB.g_lis_Scene.Count&&XML_DB.lis_SceneData[(int)XML_DB.g_lis_GV_I[51].nValue].nLock==0)
			{
				button17.setEnabled(false);
				button68.setEnabled(false);
				button69.setEnabled(false);
				label123.setEnabled(false);
				button18.setEnabled(false);
				button16.setEnabled(true);
				label16.setEnabled(false);

			}
			
			// Locked with EnB 1: button17 alone is shown.
			if((int)XML_DB.g_lis_GV_I[51].nValue<XML_DB.g_lis_Scene.Count&&XML_DB.lis_SceneData[(int)XML_DB.g_lis_GV_I[51].nValue].nLock==1&&XML_DB.g_lis_Scene[(int)XML_DB.g_lis_GV_I[51].nValue].EnB==1)
			{
				button17.setEnabled(true);
				button68.setEnabled(false);
				button69.setEnabled(false);
				label123.setEnabled(false);
				button18.setEnabled(false);
				button16.setEnabled(false);
				label16.setEnabled(false);
			}
			
			if((int)XML_DB.g_lis_GV_I[51].nValue<XML_DB.g_lis_Scene.Count&&XML_DB.lis_SceneData[(int)XML_DB.g_lis_GV_I[51].nValue].nLock==1&&XML_DB.g_lis_Scene[(int)XML_DB.g_lis_GV_I[51].nValue].EnB==0)
			{
				button17.setEnabled(false);


				// A track can be bought only while the previous index is already owned. For
				// example, selecting track 3 while track 2 has nLock 1 shows label16 and hides the
				// buy controls. Track 0 has nBeforeTrackId -1, so this check is skipped.
				int nBeforeTrackId=((int)XML_DB.g_lis_GV_I[51].nValue)-1;

				bool bFlag=true;


				label16.setEnabled(false);

				if(nBeforeTrackId>=0&&nBeforeTrackId<XML_DB.lis_SceneData.Count)
				{
					if(XML_DB.lis_SceneData[nBeforeTrackId].nLock==1)
					{
						label16.setEnabled(true);
						button68.setEnabled(false);
						button69.setEnabled(false);
						label123.setEnabled(false);
						button18.setEnabled(false);
						bFlag=false;
					}


				}



				// bFlag stays true when the previous track is owned or out of range, and then the
				// same price-type rules as cars apply.
				if(bFlag)
				{
					if(!g_b_Hide_Add_Button)
					{
						button18.setEnabled(true);
					}

					button16.setEnabled(false);

					if(_PriceType==(string)XML_DB.g_lis_BaseValue_S[80].sValue)
					{
						button68.setEnabled(true);
						button68.passive=true;
						
						if((int)XML_DB.g_lis_GV_I[0].nValue>=(int)XML_DB.g_lis_Scene[(int)XML_DB.g_lis_GV_I[51].nValue].Price)
						{
							if((int)XML_DB.g_lis_Scene[(int)XML_DB.g_lis_GV_I[51].nValue].Price>0)
								button68.passive=false;

						}
					}
					
					if(_PriceType==(string)XML_DB.g_lis_BaseValue_S[81].sValue)
					{
						button69.passive=true;
						button69.setEnabled(true);
						
						label123.setEnabled(true);
						
						strValue=(string)XML_DB.g_lis_Scene[(int)XML_DB.g_lis_GV_I[51].nValue].Price_PLAY;
						
						strParams = strValue.Split('_');
						
						nP=int.Parse(strParams[0]);
						nFreePlayPoint=int.Parse( strParams[1]);
						
						if((int)XML_DB.g_lis_GV_I[0].nValue>=nP&&(int)XML_DB.g_lis_GV_I[22].nValue>=nFreePlayPoint)
						{
							
							if(nP>0)
							{
								button69.passive=false;
								
								// Button68 is not set in this call for this price type, so
								// label123 follows whatever state earlier calls left on button68.
								if(button68.enabled)
								{
									label123.setEnabled(true);
								}
								else
								{
									label123.setEnabled(false);
								}
							}

						}
					}
					
					if(_PriceType==(string)XML_DB.g_lis_BaseValue_S[181].sValue)
					{
						button68.setEnabled(true);
						button68.passive=true;

						strValue=(string)XML_DB.g_lis_Scene[(int)XML_DB.g_lis_GV_I[51].nValue].PriceT0;
						
						strParams = strValue.Split('_');
						
						nP=int.Parse(strParams[0]);
						nFreePlayPoint=int.Parse( strParams[1]);
						nPr=int.Parse( strParams[2]);
						
						if((int)XML_DB.g_lis_GV_I[0].nValue>=nP&&(int)XML_DB.g_lis_GV_I[22].nValue>=nFreePlayPoint&&(int)XML_DB.g_lis_GV_I[23].nValue>=nPr)
						{
							if(nP>0)
								button68.passive=false;

						}
					}
					
					if(_PriceType==(string)XML_DB.g_lis_BaseValue_S[182].sValue)
					{
						button69.passive=true;
						button69.setEnabled(true);
						
						label123.setEnabled(true);
						
						strValue=(string)XML_DB.g_lis_Scene[(int)XML_DB.g_lis_GV_I[51].nValue].PriceT1;
						
						strParams = strValue.Split('_');
						
						nP=int.Parse(strParams[0]);
						nFreePlayPoint=int.Parse( strParams[1]);
						
						if((int)XML_DB.g_lis_GV_I[0].nValue>=nP&&(int)XML_DB.g_lis_GV_I[22].nValue>=nFreePlayPoint)
						{
							if(nP>0)

							{
								button69.passive=false;

								if(button68.enabled)
								{
									label123.setEnabled(true);
								}
								else
								{
									label123.setEnabled(false);
								}
							}

						}
					}
				}
			}
		}
		
		// The buy mode requires the selected track to have nLock 1. This index into lis_SceneData
		// is not bounds-checked.
		if(_actType==(string)XML_DB.g_lis_BaseValue_S[114].sValue && XML_DB.lis_SceneData[(int)XML_DB.g_lis_GV_I[51].nValue].nLock==1)
		{
			if(_PriceType==(string)XML_DB.g_lis_BaseValue_S[80].sValue)
			{
				if((int)XML_DB.g_lis_GV_I[0].nValue>=(int)XML_DB.g_lis_Scene[(int)XML_DB.g_lis_GV_I[51].nValue].Price)
				{
					if((int)XML_DB.g_lis_Scene[(int)XML_DB.g_lis_GV_I[51].nValue].Price>0)
					{
						if(XML_DB.valueAdd(-(int)XML_DB.g_lis_Scene[(int)XML_DB.g_lis_GV_I[51].nValue].Price))
						{
							XML_DB.lis_SceneData[(int)XML_DB.g_lis_GV_I[51].nValue].nLock=0;
						
							// GV_I[30] counts tracks bought. sel_track_show_map runs before
							// GV_Save here, whereas the car path saves straight away.
							XML_DB.g_lis_GV_I[30].nValue+=1;
						
							sel_track_show_map();
						
							XML_DB.GV_Save();
						
							RankInputShow(1);
						}

					}

				}
			}
			
			if(_PriceType==(string)XML_DB.g_lis_BaseValue_S[81].sValue)
			{
				strValue=(string)XML_DB.g_lis_Scene[(int)XML_DB.g_lis_GV_I[51].nValue].Price_PLAY;
				
				strParams = strValue.Split('_');
				
				nP=int.Parse(strParams[0]);
				nFreePlayPoint=int.Parse( strParams[1]);
				
				if((int)XML_DB.g_lis_GV_I[0].nValue>=nP&&(int)XML_DB.g_lis_GV_I[22].nValue>=nFreePlayPoint)
				{
					if(nP>0)
					{
						if(XML_DB.valueAdd(-nP))
						{
							XML_DB.g_lis_GV_I[22].nValue-=nFreePlayPoint;

							XML_DB.lis_SceneData[(int)XML_DB.g_lis_GV_I[51].nValue].nLock=0;
							
							XML_DB.g_lis_GV_I[30].nValue+=1;
							
							sel_track_show_map();
							
							XML_DB.GV_Save();
							
							RankInputShow(1);
						}

					}

				}
			}
			
			if(_PriceType==(string)XML_DB.g_lis_BaseValue_S[181].sValue)
			{
				strValue=(string)XML_DB.g_lis_Scene[(int)XML_DB.g_lis_GV_I[51].nValue].PriceT0;
				
				strParams = strValue.Split('_');
				
				nP=int.Parse(strParams[0]);
				nFreePlayPoint=int.Parse( strParams[1]);
				nPr=int.Parse( strParams[2]);
				
				if((int)XML_DB.g_lis_GV_I[0].nValue>=nP&&(int)XML_DB.g_lis_GV_I[22].nValue>=nFreePlayPoint&&(int)XML_DB.g_lis_GV_I[23].nValue>=nPr)
				{
					if(nP>0)
					{
						if(XML_DB.valueAdd(-nP))
						{
							XML_DB.g_lis_GV_I[22].nValue-=nFreePlayPoint;
							// As with cars, only PriceT0 spends the GV_I[23] balance.
							XML_DB.g_lis_GV_I[23].nValue-=nPr;
							
							XML_DB.lis_SceneData[(int)XML_DB.g_lis_GV_I[51].nValue].nLock=0;
							
							XML_DB.g_lis_GV_I[30].nValue+=1;
							
							sel_track_show_map();
							
							XML_DB.GV_Save();
							
							RankInputShow(1);
						}

					}

				}
			}
			
			if(_PriceType==(string)XML_DB.g_lis_BaseValue_S[182].sValue)
			{
				strValue=(string)XML_DB.g_lis_Scene[(int)XML_DB.g_lis_GV_I[51].nValue].PriceT1;
				
				strParams = strValue.Split('_');
				
				nP=int.Parse(strParams[0]);
				nFreePlayPoint=int.Parse( strParams[1]);
				
				if((int)XML_DB.g_lis_GV_I[0].nValue>=nP&&(int)XML_DB.g_lis_GV_I[22].nValue>=nFreePlayPoint)
				{
					if(nP>0)
					{
						if(XML_DB.valueAdd(-nP))
						{
							XML_DB.g_lis_GV_I[22].nValue-=nFreePlayPoint;
							
							XML_DB.lis_SceneData[(int)XML_DB.g_lis_GV_I[51].nValue].nLock=0;
							
							XML_DB.g_lis_GV_I[30].nValue+=1;
							
							sel_track_show_map();
							
							XML_DB.GV_Save();
							
							RankInputShow(1);
						}

					}
					
				}
			}
			
			
			// Refreshes the buttons with the same price type and then the money label, but only
			// inside the locked-track branch. A buy request for an owned track does neither.
			Scene_Action((string)XML_DB.g_lis_BaseValue_S[79].sValue,_PriceType);
			
			Update_Label_moeny_now();
		}
}

	
	
}
