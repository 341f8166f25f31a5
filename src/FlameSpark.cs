using UnityEngine;

// Muzzle flash of a gun: ShowSpark shows it, and it hides again a few frames later.
public class FlameSpark : MonoBehaviour {
	public int	g_nShowFrames = 3;
	int			g_nCount;

	void Start() {
		if(g_nCount == 0){
			GetComponentInChildren<Renderer>().enabled = false;
		}
	}

	public void ShowSpark(){
		GetComponentInChildren<Renderer>().enabled = true;
		g_nCount = g_nShowFrames;
	}

	void Update () {
		if(g_nCount > 0){
			g_nCount--;
			if(g_nCount == 0){
				GetComponentInChildren<Renderer>().enabled = false;
			}
		}
	}
}
