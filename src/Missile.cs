using UnityEngine;

// A fired missile. Shoot_Missile sets the fields and its velocity; the car it hits reads
// g_nDestoryPower. It goes on its first collision or once it has flown g_nDistance.
public class Missile : MonoBehaviour {
	public int	g_n_MisType;
	public bool	g_b_Sky_Missile;
	public int	g_nSpeed;
	public int	g_nDistance;
	public int	g_nDestoryPower;

	Vector3		g_v3Start;

	void Start() {
		g_v3Start = transform.position;
	}

	void Update () {
		if(Vector3.Distance(g_v3Start, transform.position) >= g_nDistance){
			Destroy(gameObject);
		}
	}

	void OnCollisionEnter(Collision collision) {
		Destroy(gameObject);
	}
}
