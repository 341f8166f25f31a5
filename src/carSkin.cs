using UnityEngine;

public class carSkin : MonoBehaviour
{
    public int g_n_Type;


    public void Skin_Change(int _nCarID,int _nColor)
    {

        // Builds a name such as car_3_1_2. If no Texture has that name, the material's texture
        // becomes null.
        string _stTex = "car_" + _nCarID + "_"+g_n_Type+"_" + _nColor;


        GetComponent<Renderer>().material.mainTexture = Resources.Load("carskin/" + _stTex) as Texture;


    }



    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

       
    }
}
