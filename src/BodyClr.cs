using UnityEngine;

// Car body part painted with the colour the player chose.
public class BodyClr : MonoBehaviour {
	// Colour swatch nColor is the car-detail entry of type 0 and level nColor, "r_g_b" over 256,
	// as iGUICode_World.SetImage_Color reads it. No such entry leaves the colour as it is.
	public void ChangeClr(int nColor){
		for(int i = 0;i<XML_DB.g_lis_cardetail.Count;i++){
			if((int)XML_DB.g_lis_cardetail[i].nT == 0 && (int)XML_DB.g_lis_cardetail[i].nLv == nColor){
				string[] tmpColor = ((string)XML_DB.g_lis_cardetail[i].strContent).Split('_');
				Color col;
				col.a = 1.0f;
				col.r = float.Parse(tmpColor[0])/256.0f;
				col.g = float.Parse(tmpColor[1])/256.0f;
				col.b = float.Parse(tmpColor[2])/256.0f;
				GetComponent<Renderer>().material.color = col;
				return;
			}
		}
	}
}
