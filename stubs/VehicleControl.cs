// Stand-in for the VehicleControl car controller asset (RCKit2's car): the members the game uses and a plain motion model.
using System;
using UnityEngine;

public class VehicleControl : MonoBehaviour
{
	[Serializable]
	public class CarSetting
	{
		public float carPower = 120f;
		public float stiffness = 0.1f;
		public float springs = 25000f;
		public float dampers = 1500f;
		public float[] gears = { -10f, 9f, 6f, 4.5f, 3f, 2.5f };
	}

	public CarSetting carSetting = new CarSetting();
	public float gC_f_accel;
	public float gC_f_steer;
	public float boostInput = 1f;
	public float maxspeed = 200f;
	public float gP_f_maxspeed;

	public float speed;
	public float motorRPM;
	public int currentGear = 1;
	public float curTorque;
	public float boost;

	float m_fSpeed;
	float m_fRoad;

	void Start()
	{
		m_fRoad = transform.position.y;
	}

	void Update()
	{
		float dt = Time.deltaTime;
		// Top speed: maxspeed, lowered to gP_f_maxspeed (the engine upgrade's value) when that is set.
		float fTop = gP_f_maxspeed > 0f ? Math.Min(maxspeed, gP_f_maxspeed) : maxspeed;
		float fAccel = Math.Max(-1f, Math.Min(1f, gC_f_accel));
		m_fSpeed = CarMotion.Speed(m_fSpeed, fAccel, fTop * Math.Max(1f, boostInput), dt);
		CarMotion.Move(this, m_fSpeed, Math.Max(-1f, Math.Min(1f, gC_f_steer)), m_fRoad, dt);

		speed = Math.Abs(m_fSpeed);
		CarMotion.Gear(m_fSpeed, fTop, carSetting.gears.Length - 1, out currentGear, out motorRPM);
		curTorque = carSetting.carPower * fAccel;
		boost = Math.Max(0f, boostInput - 1f);
	}
}

// Shared by VehicleControl and RCCCarControllerV2.
public static class CarMotion
{
	// Speed (km/h) toward accel x top speed, in reverse at most 60 km/h: 40 km/h a second on the throttle,
	// 80 braking (accel against the motion), 20 coasting.
	public static float Speed(float v, float fAccel, float fTop, float dt)
	{
		float fTarget = fAccel * (fAccel < 0f ? Math.Min(fTop, 60f) : fTop);
		float fRate = fAccel == 0f ? 20f : (fAccel * v < 0f ? 80f : 40f);
		return v < fTarget ? Math.Min(fTarget, v + fRate * dt) : Math.Max(fTarget, v - fRate * dt);
	}

	// Yaws with steer (-1..1, full turn rate 90 deg/s from 30 km/h up), then sets the Rigidbody's velocity along forward.
	// There is no ground collider: the road is level at fRoad (the height the car started at); a car lifted off it
	// (AddForce) falls back under gravity, and nothing pushes it down through it.
	public static void Move(Component car, float fSpeed, float fSteer, float fRoad, float dt)
	{
		float fRate = 90f * Math.Min(1f, Math.Abs(fSpeed) / 30f) * Math.Sign(fSpeed);
		if (fSteer != 0f && fRate != 0f) car.transform.Rotate(new Vector3(0f, fSteer * fRate * dt, 0f), Space.World);
		Vector3 v = car.transform.forward * (fSpeed / 3.6f);
		Rigidbody rb = car.GetComponent<Rigidbody>();
		if (rb && dt > 0f)
		{
			v.y = Math.Max(rb.velocity.y - 9.81f * dt, Math.Min(0f, (fRoad - car.transform.position.y) / dt));
			rb.velocity = v;
		}
		else car.transform.position = car.transform.position + v * dt;
	}

	// Five equal speed bands up to top speed; rpm runs 1000..7000 within each. Reverse is gear -1.
	public static void Gear(float fSpeed, float fTop, int nGears, out int nGear, out float fRPM)
	{
		float fBand = Math.Max(1f, fTop / 5f);
		float f = Math.Abs(fSpeed) / fBand;
		nGear = 1 + (int)f;
		fRPM = 1000f + 6000f * (f - (float)Math.Floor(f));
		if (nGear > nGears) { nGear = Math.Max(1, nGears); fRPM = 7000f; }
		if (fSpeed < -1f) nGear = -1;
	}
}
