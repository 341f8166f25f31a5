using UnityEngine;

/// <summary>
/// Picks the texture once in Start, so changing g_b_Reverse later has no effect.
/// </summary>
public class arr_dir : MonoBehaviour {
	public bool g_b_Reverse;
	
	// Use this for initialization
	void Start () {
		if(!g_b_Reverse)
		{
			GetComponent<Renderer>().material.mainTexture = Resources.Load("game/arr") as Texture;
		}else
		{
			GetComponent<Renderer>().material.mainTexture = Resources.Load("game/arr_r") as Texture;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
