using UnityEngine;

public class SndControl : MonoBehaviour {
	// Use this for initialization
	void Start() {
		// The sound setting 1 starts the first child audio source; without one this throws.
		if((int)XML_DB.g_lis_GV_I[(int)GE_GLOBAL_VAL.SOUND_OZE].nValue == 1){
			AudioSource a = GetComponentInChildren<AudioSource>();
			a.Play();
		}
    }

    // Update is called once per frame
    void Update () {
    }
}
