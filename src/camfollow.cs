/*
 * Places and turns the camera around a target rigidbody, using a mode chosen by the global
 * CAMARA_VIEW setting. That setting is read every frame. LateUpdate caches the target's rigidbody
 * and smooths a sideways tilt from the target's local lateral velocity. Update waits until XML_DB
 * reports loading done, then applies a one-time setup of the far clip plane and fog from global
 * settings. It then waits for the static g_b_RunAllow flag before moving the camera. Views 0 to 3
 * face along the target, and views 10 to 13 are matching views facing back toward it. Static
 * fields let other scripts set the FOV, the speed scale and the run flag.
 */
using UnityEngine;
public class camfollow : MonoBehaviour
{
	public Transform target;

    public float targetHeight =5.5f;
    public float targetLookAtHeight=1.5f;
    public static float distance=12f;


    public Vector3 Offset = new Vector3(20.0f, 0.4f, 20.0f);
    public float distance2 = 10.0f;
    public float height = 5.0f;
    public float heightOffset = 0.75f;
    public float heightDamping = 2.0f;
    public float rotationDamping = 3.0f;

    public static float CamFOV = 45.0f;
    public float minimumFOV = 50f;
    public float maximumFOV = 70f;
    public float maximumTilt = 15f;
    private float x = 0f;
    private float y = 0f;



    public static float g_f_FOV_Dist;

    public static Vector3 g_v3camPos;
    public static Vector3 g_v3camLookAt;



    public static float g_boostRate = 1.0f;
   


    Vector3 g_v3LastForward;


    int g_nViewType;


    public static float g_f_CameraRotX;

    bool g_b_InitG = false;


    Rigidbody playerRigid;


    void Start()
    {

        // Start resets the shared statics, so the camera stays still until another script sets
        // g_b_RunAllow to true.
        g_f_CameraRotX = 0;

        g_b_RunAllow = false;

    }

    void LateUpdate()
    {
        if (!target)
        {
            return;
        }


        // The rigidbody is re-read whenever it differs from the cache, so a new target is picked
        // up on the next LateUpdate.
        if (playerRigid != target.GetComponent<Rigidbody>())
        {
            playerRigid = target.GetComponent<Rigidbody>();
        }

        // The lateral speed is doubled and clamped to ±35, then eased in at a rate of deltaTime×2.
        // For example, a lateral speed of 10 gives 20, and from 0 at deltaTime 0.02 the tilt moves
        // to 0.8 in one frame.
        tiltAngle = Mathf.Lerp(tiltAngle, Mathf.Clamp((target.InverseTransformDirection(playerRigid.velocity).x * 2.0f) , -35f, 35f), Time.deltaTime * 2.0f);

        float velocityDirection = playerRigid.transform.InverseTransformDirection(playerRigid.velocity).z * 3f;

        
    }


    void Update()
    {


      

        if (!target)
        {
            return;
        }


        // playerRigid is only set in LateUpdate, which runs after Update in a frame. So on the
        // first frame with a target, Update returns here.
        if (!target || !playerRigid )
        {
            return;
        }
        

        if (!XML_DB.g_bLoad_Done)
        {
            return;
        }

        // This block runs once per component instance, on the first frame after the XML settings
        // are loaded.
        if (!g_b_InitG)
        {
            g_b_InitG = true;
            
            CamFOV = 45.0f;

            x = 0;
            y = 0;

            int nTemp;

            // A setting of 0, 1 or 2 selects a far clip of 450, 900 or 1800. Any other value
            // leaves the camera's current far clip unchanged.
            nTemp=(int)(XML_DB.g_lis_GV_I[(int)GE_GLOBAL_VAL.CAMARA_FIELD_VIEW].nValue);

            if(nTemp==0)
            {

                GetComponent<Camera>().farClipPlane = 450.0f;
            }
            else if(nTemp==1)
            {
                GetComponent<Camera>().farClipPlane = 900.0f;
            }
            else if(nTemp==2)
            {
                GetComponent<Camera>().farClipPlane = 1800.0f;
            }



            nTemp = (int)(XML_DB.g_lis_GV_I[(int)GE_GLOBAL_VAL.CAMARA_FOGGY].nValue);

            if(nTemp==0)
            {
                RenderSettings.fog = false;
            }
            else
            {
                RenderSettings.fog = true;
                // The fog range is derived from the far clip just chosen, so it must come after
                // that step. With 900, fog starts at 90 and ends at 720.
                RenderSettings.fogStartDistance = GetComponent<Camera>().farClipPlane * 0.1f;
                RenderSettings.fogEndDistance = GetComponent<Camera>().farClipPlane * 0.8f;
                RenderSettings.fogDensity = 0.003f;
                RenderSettings.fogColor = new Color(0.71F, 0.71F, 0.71F, 1.0F);

                print("start " + RenderSettings.fogStartDistance.ToString() + "  end  " + RenderSettings.fogEndDistance.ToString());


            }


            g_nViewType = (int)(XML_DB.g_lis_GV_I[(int)GE_GLOBAL_VAL.CAMARA_VIEW].nValue);

        }

        if (!g_b_RunAllow)
        {
            return;
        }



        // The static CamFOV is pushed to the camera every frame, so another script's changes take
        // effect at once.
        GetComponent<Camera>().fieldOfView = CamFOV;


        if ((int)(XML_DB.g_lis_GV_I[(int)GE_GLOBAL_VAL.CAMARA_VIEW].nValue) == 0)
        {
          
            float velocityDirection = playerRigid.transform.InverseTransformDirection(playerRigid.velocity).z * 3f;

            float wantedRotationAngle = target.eulerAngles.y;
            float wantedHeight = target.position.y + height;



            float currentRotationAngle = this.transform.eulerAngles.y;
            float currentHeight = this.transform.position.y;

            // Yaw and height ease toward the target's yaw and toward a point height units above
            // it. The rate scales with deltaTime, so a rate of 3 at deltaTime 0.02 covers 6% of
            // the gap per frame.
            currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);
            currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime * 2.0f);


            Quaternion currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);


            this.transform.position = target.position;

            // The camera pulls back further with speed. At speed 50 with g_f_CarSpeedMax 100, the
            // extra distance is 2×50×2.7/100 = 2.7, so the camera sits 12.7 units back with
            // distance2 at 10. At rest it sits exactly distance2 back.
            g_f_FOV_Dist = 2.0f * playerRigid.velocity.magnitude * 2.7f / g_f_CarSpeedMax;

            this.transform.position -= currentRotation * Vector3.forward * (distance2 + g_f_FOV_Dist);

            this.transform.position = new Vector3(this.transform.position.x, currentHeight+defaultHeight, this.transform.position.z);
            this.transform.LookAt(new Vector3(target.position.x,
                target.position.y + heightOffset,
                target.position.z));

            // Only the roll is replaced, using the smoothed tilt clamped to ±10 degrees. The pitch
            // and yaw from LookAt are kept.
            this.transform.eulerAngles = new Vector3(this.transform.eulerAngles.x, this.transform.eulerAngles.y, Mathf.Clamp(tiltAngle, -10f, 10f));

        }
        else if ((int)(XML_DB.g_lis_GV_I[(int)GE_GLOBAL_VAL.CAMARA_VIEW].nValue) == 1)
        {

            // The direction moves halfway from the camera's current facing toward the target's
            // forward each frame. The camera then sits 6 units ahead of the target and one unit
            // higher, and looks further along that direction.
            Vector3 newDir = Vector3.Lerp(this.transform.forward, target.forward, 0.5f);
            Vector3 newPos = ((newDir * 6.0f) + target.position);
            newPos.y++;

            this.transform.position = (newPos);
            this.transform.LookAt(newPos + newDir);


            this.GetComponent<Camera>().nearClipPlane = 0.3f;

        }
        else if ((int)(XML_DB.g_lis_GV_I[(int)GE_GLOBAL_VAL.CAMARA_VIEW].nValue) == 2)
        {

            Vector3 newDir = Vector3.Lerp(this.transform.forward, target.forward, 0.5f);
            Vector3 newPos = ((newDir * 6.0f) + target.position);
            newPos.y++;

            this.transform.position = (newPos);
            // Unlike view 1, this passes the target's up vector, so the camera rolls with the
            // target.
            this.transform.LookAt(newPos + newDir, target.up);


            this.GetComponent<Camera>().nearClipPlane = 0.3f;


        }
        else if ((int)(XML_DB.g_lis_GV_I[(int)GE_GLOBAL_VAL.CAMARA_VIEW].nValue) == 3)
        {

            this.GetComponent<Camera>().nearClipPlane = 1f;

            float fDist = 6.0f;


            // The yaw covers 20% of the remaining angle per frame, independent of deltaTime. The
            // camera sits 6 units behind and raised by targetHeight/4.5, about 1.22 at the default
            // of 5.5.
            y =Mathf.LerpAngle(this.transform.eulerAngles.y, target.eulerAngles.y,0.2f);
            this.transform.rotation = Quaternion.Euler(0f, y, 0f);
            this.transform.position = target.position - (this.transform.rotation * Vector3.forward * fDist + new Vector3(0.0f,-targetHeight/4.5f,0.0f));


        }


        //reverse
        if ((int)(XML_DB.g_lis_GV_I[(int)GE_GLOBAL_VAL.CAMARA_VIEW].nValue) == 10)
        {

            float velocityDirection = playerRigid.transform.InverseTransformDirection(playerRigid.velocity).z * 3f;

            // Adding 180 degrees puts the camera in front of the target, looking back at it. Apart
            // from that, the height damping here lacks the ×2 used in view 0.
            float wantedRotationAngle = target.eulerAngles.y+180.0f;
            float wantedHeight = target.position.y + height;



            float currentRotationAngle = this.transform.eulerAngles.y;
            float currentHeight = this.transform.position.y;

            currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);
            currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);


            Quaternion currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);


            this.transform.position = target.position;

            g_f_FOV_Dist = 2.0f * playerRigid.velocity.magnitude * 2.7f / g_f_CarSpeedMax;

            this.transform.position -= currentRotation * Vector3.forward * (distance2 + g_f_FOV_Dist);

            this.transform.position = new Vector3(this.transform.position.x, currentHeight + defaultHeight, this.transform.position.z);
            this.transform.LookAt(new Vector3(target.position.x,
                target.position.y + heightOffset,
                target.position.z));

            this.transform.eulerAngles = new Vector3(this.transform.eulerAngles.x, this.transform.eulerAngles.y, Mathf.Clamp(tiltAngle, -10f, 10f));


        }
        else if ((int)(XML_DB.g_lis_GV_I[(int)GE_GLOBAL_VAL.CAMARA_VIEW].nValue) == 11)
        {
         
            // This is the same blending as view 1, but along the target's backward direction and 5
            // units out.
            Vector3 newDir = Vector3.Lerp(this.transform.forward, -target.forward, 0.5f);
            Vector3 newPos = ((newDir * 5.0f) + target.position);
            newPos.y++;

            this.transform.position = (newPos);
            this.transform.LookAt(newPos + newDir);


            this.GetComponent<Camera>().nearClipPlane = 0.3f;

        }
        else if ((int)(XML_DB.g_lis_GV_I[(int)GE_GLOBAL_VAL.CAMARA_VIEW].nValue) == 12)
        {

            Vector3 newDir = Vector3.Lerp(this.transform.forward, -target.forward, 0.5f);
            Vector3 newPos = ((newDir * 5.0f) + target.position);
            newPos.y++;

            this.transform.position = (newPos);
            this.transform.LookAt(newPos + newDir, target.up);


            this.GetComponent<Camera>().nearClipPlane = 0.3f;


        }
        else if ((int)(XML_DB.g_lis_GV_I[(int)GE_GLOBAL_VAL.CAMARA_VIEW].nValue) == 13)
        {

            this.GetComponent<Camera>().nearClipPlane = 1f;

            float fDist = 4.5f;


            y = Mathf.LerpAngle(this.transform.eulerAngles.y, target.eulerAngles.y + 180.0f, 0.2f);
            this.transform.rotation = Quaternion.Euler(0f, y, 0f);
            // fDist is halved here, so the camera sits 2.25 units from the target and is raised by
            // targetHeight/4, 1.375 at the default.
            this.transform.position = target.position - (this.transform.rotation * Vector3.forward * fDist/2f + new Vector3(0.0f, -targetHeight / 4f, 0.0f));


        }
        

    }

    /// <summary>
    /// This is the divisor for the speed-based pull-back in views 0 and 10, so it must stay
    /// nonzero.
    /// </summary>
    public static float g_f_CarSpeedMax = 100.0f;




    float defaultHeight;
    /// <summary>
    /// This holds the smoothed tilt in degrees, within ±35. It is clamped again to ±10 when applied
    /// as roll.
    /// </summary>
    public float tiltAngle;

    /// <summary>
    /// While this is false, Update only does its one-time setup and leaves the camera where it is.
    /// </summary>
    public static bool g_b_RunAllow;
}
