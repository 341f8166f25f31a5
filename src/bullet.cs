/*
 * A projectile that either homes on an assigned target or flies straight along its own facing at a
 * fixed speed of 300, and removes itself after a frame timeout or on its first collision. Update
 * steers the rigidbody each frame. OnCollisionEnter spawns the impact prefab at the first contact
 * point and silences its audio when the global sound setting is 0. The shared g_bDoneJob flag
 * keeps the hit handling from running twice and makes the next Update hide and destroy the object.
 */
using UnityEngine;

public class bullet : MonoBehaviour
{
    int g_nTimeCount;

    public GameObject gobj_Hit000;

    public int g_nDestoryPower;

    public Vector3 g_v3InitDir;


    bool g_bTargetFound;
    GameObject gobj_Target;

    bool g_bDoneJob;

    public GameObject g_obj_Target;




    float g_f_DeltaUp = 1.0f;

	// Use this for initialization
	void Start () {

      

	}



	// Update is called once per frame
	void Update () {

        if (g_bDoneJob)
        {
            this.GetComponent<Renderer>().enabled=false;
            this.GetComponent<Rigidbody>().isKinematic = true;
            Destroy(this.gameObject);

            return;

        }

        g_nTimeCount++;

        // The lifetime is counted in frames, not seconds, so at 60 frames per second a bullet
        // lasts about 5 seconds.
        if(g_nTimeCount>300)
        {
            Destroy(this.gameObject);
        }


        if (g_obj_Target != null)
        {
            // The aim point is half a unit above the target's pivot, along the target's own up
            // axis.
            Vector3 v = g_obj_Target.transform.position + g_obj_Target.transform.up * 0.5f - this.transform.position;

            float fDist = v.magnitude;

            // Beyond 10 units the bullet is steered at the aim point. Within 10 units it snaps
            // onto the target's pivot (not the raised aim point), so the collision can fire.
            if (fDist > 10.0f)
            {
                v /= fDist;
                this.transform.forward = v;
                this.GetComponent<Rigidbody>().velocity = v * 300.0f;
            }
            else
            {
                transform.position = g_obj_Target.transform.position;
            }

        }
        else
        {
            this.GetComponent<Rigidbody>().velocity = this.transform.forward * 300.0f;
        }


	}

    void OnCollisionEnter(Collision collision)
    {
        if (g_bDoneJob)
        {
            return;
        }

        g_bDoneJob = true;

        if(collision.contacts.Length>0)
        {

            ContactPoint contact = collision.contacts[0];

            // This turns the effect so its up axis follows the surface normal at the contact.
            Quaternion rot = Quaternion.FromToRotation(Vector3.up, contact.normal);
            Vector3 pos = contact.point;

           GameObject obj=(GameObject)Instantiate(gobj_Hit000,pos,rot);

           if ((int)(XML_DB.g_lis_GV_I[(int)GE_GLOBAL_VAL.SOUND_OZE].nValue) == 0)
           {
               obj.GetComponent<AudioSource>().Stop();
           }
        }

      
        Destroy(this.gameObject);



    }
}
