/*
 * Loads a track's waypoints from an XML text resource, whose name is set in the inspector, when
 * the scene starts. The waypoints are stored in the static lis_WayPoint, and the inspector
 * settings are copied into statics for other scripts. Each WAYPOINT entry gives a centre, left and
 * right point plus four values P0 to P3. From these, lateral step vectors and their lengths are
 * derived. g_bLoad_Done is raised only after the list is filled.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class gDat_Battle : MonoBehaviour
{
    public static int ntest;


    public int g_nSceneID;
    static public int g_s_nSceneID;


    public string g_stWPFileName;
    static public string g_st_stWPFileName;


    public bool g_bClockWise = true;
    static public bool g_st_bClockWise = true;

    static public bool g_bLoad_Done;

    public class clsWayPoint
    {
        public Vector3 v3Centre;
        public Vector3 v3Left;
        public Vector3 v3Right;

        public Vector3 v3Left_Dir;
        public Vector3 v3Right_Dir;

        public float fLen_Left;
        public float fLen_Right;

        public float P0;
        public float P1;
        public float P2;
        public float P3;

    }


    private int g_nGameMode=1;


 
    void Start()
    {



        // The inspector values are copied to statics so that other scripts can read them without a
        // reference to this component.
        g_st_bClockWise = g_bClockWise;
        g_st_stWPFileName = g_stWPFileName;

     
        lis_WayPoint = new List<clsWayPoint>();

        // The static object list is created once and survives later scene loads. It is emptied on
        // every Start.
        if(!g_b_init)
        {
            g_lis_gameobj = new List<GameObject>();
            g_b_init = true;


        }
        g_lis_gameobj.Clear();

        // The file is looked up as xml/<name> under Resources. If no such asset exists, the load
        // returns null and the next line throws.
        TextAsset XML_TA = (TextAsset)Resources.Load("xml/"+g_stWPFileName, typeof(TextAsset));
        
        string s = XML_TA.ToString();

        XMLInStream in2 = new XMLInStream(s);

        in2.List("WAYPOINT", delegate(XMLInStream entryStream)
        {
            entryStream.Attribute("ID", out int nID).Attribute("x0", out float fX0).Attribute("y0", out float fY0)
                .Attribute("z0", out float fZ0).Attribute("x1", out float fX1).Attribute("y1", out float fY1)
                .Attribute("z1", out float fZ1).Attribute("x2", out float fX2).Attribute("y2", out float fY2)
                .Attribute("z2", out float fZ2)
                .Attribute("P0", out float fCP0).Attribute("P1", out float fCP1)
                .Attribute("P2", out float fCP2).Attribute("P3", out float fCP3);

            clsWayPoint struData = new clsWayPoint();

            struData.v3Centre.x = fX0;
            struData.v3Centre.y = fY0;
            struData.v3Centre.z = fZ0;

            struData.v3Left.x = fX1;
            struData.v3Left.y = fY1;
            struData.v3Left.z = fZ1;

            struData.v3Right.x = fX2;
            struData.v3Right.y = fY2;
            struData.v3Right.z = fZ2;


            struData.P0 = fCP0;
            struData.P1 = fCP1;
            struData.P2 = fCP2;
            struData.P3 = fCP3;




            // Each step vector is one fifth of the offset from the centre to a side point. Note
            // that v3Right_Dir is taken from v3Left and v3Left_Dir from v3Right. For example, a
            // v3Left 10 units from the centre gives v3Right_Dir with a length of 2.
            struData.v3Right_Dir = (struData.v3Left - struData.v3Centre) / 5.0f;
            struData.fLen_Right = Vector3.Magnitude(struData.v3Right_Dir);

            struData.v3Left_Dir = (struData.v3Right - struData.v3Centre) / 5.0f;
            struData.fLen_Left = Vector3.Magnitude(struData.v3Left_Dir);




            // Waypoints keep the order in which they appear in the XML.
            lis_WayPoint.Add(struData);


        });


        g_s_nSceneID = g_nSceneID;


        

        // The flag is set only after the list is complete, so anything that checks it sees every
        // waypoint.
        g_bLoad_Done = true;


    }

   
    /// <summary>
    /// This is rebuilt on each Start, which replaces any list loaded by an earlier instance.
    /// </summary>
    static public List<clsWayPoint> lis_WayPoint;



    static public bool g_b_init;
    static public List<GameObject> g_lis_gameobj;

    

}
