using UnityEngine;

// A dropped mine. The car that runs into it reads g_nDestoryPower in its own collision handler,
// and the mine goes at the end of that frame.
public class Mine : MonoBehaviour {
	public int	g_nDestoryPower;

	void OnCollisionEnter(Collision collision) {
		HitBy(collision.transform);
	}

	void OnTriggerEnter(Collider other) {
		HitBy(other.transform);
	}

	void HitBy(Transform tr){
		Transform root = tr.root;
		if(root.GetComponent<RCKit2>() != null || root.GetComponent<RCar2>() != null){
			Destroy(gameObject);
		}
	}
}
