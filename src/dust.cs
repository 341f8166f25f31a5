/*
 * Animates a dust sprite by stepping through three textures, one per frame. RunStart shows the
 * renderer for type 1 and hides it for type 0. The g_bShow flag ensures each call only changes the
 * renderer when the state actually changes.
 */
using UnityEngine;
public class dust : MonoBehaviour
{

    public Texture g_Tex0;
    public Texture g_Tex1;
    public Texture g_Tex2;

    int g_nRunCount;

    bool g_bShow;


    // Use this for initialization
    void Start()
    {
        GetComponent<Renderer>().enabled = false;
        
    }

    public void RunStart(int _Type)
    {
        if (_Type == 1 && !g_bShow)
        {
            GetComponent<Renderer>().enabled = true;
            g_bShow = true;
        }
        else if (_Type == 0 && g_bShow)
        {
            GetComponent<Renderer>().enabled = false;
            g_bShow = false;
        }


    }

    // Update is called once per frame
    void Update()
    {

        if (g_nRunCount == 0)
        {
            GetComponent<Renderer>().material.mainTexture = g_Tex0;

        }
        else if (g_nRunCount == 1)
        {
            GetComponent<Renderer>().material.mainTexture = g_Tex1;
        }
        else if (g_nRunCount == 2)
        {
            GetComponent<Renderer>().material.mainTexture = g_Tex2;
        }


        // The counter runs 0, 1, 2 and back to 0, so the cycle lasts three frames. It keeps
        // running while the sprite is hidden.
        g_nRunCount++;
        if (g_nRunCount > 2)
        {
            g_nRunCount = 0;
        }


    }
}
