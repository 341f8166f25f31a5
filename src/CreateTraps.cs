using UnityEngine;

public class CreateTraps : MonoBehaviour {
	// The waypoint the player's car last reached; the cars write it.
	public static int g_n_Player_Rech_Block;
}
