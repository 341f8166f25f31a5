using UnityEngine;

// Trigger in front of the car. The AI reads the count to find out it is blocked, and resets it.
public class FrontCube : MonoBehaviour {
	public int	g_n_FrontBlockCount;
	int			g_nLastFrame = -1;

	void OnTriggerStay(Collider other) {
		// Its own car does not count, and several things in the way still count once a frame.
		if(other.transform.root == transform.root || g_nLastFrame == Time.frameCount){
			return;
		}
		g_nLastFrame = Time.frameCount;
		g_n_FrontBlockCount++;
	}
}
