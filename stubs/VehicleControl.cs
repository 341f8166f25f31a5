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

	void Update()
	{
		float dt = Time.deltaTime;
		// Top speed: maxspeed, lowered to gP_f_maxspeed (the engine upgrade's value) when that is set.
		float fTop = gP_f_maxspeed > 0f ? Math.Min(maxspeed, gP_f_maxspeed) : maxspeed;
		float fAccel = Math.Max(-1f, Math.Min(1f, gC_f_accel));
		float fTarget = fAccel * fTop * Math.Max(1f, boostInput);
		m_fSpeed = CarMotion.Toward(m_fSpeed, fTarget, (fAccel == 0f ? 20f : 40f) * dt);
		CarMotion.Move(this, m_fSpeed, Math.Max(-1f, Math.Min(1f, gC_f_steer)), dt);

		speed = Math.Abs(m_fSpeed);
		CarMotion.Gear(m_fSpeed, fTop, carSetting.gears.Length - 1, out currentGear, out motorRPM);
		curTorque = carSetting.carPower * fAccel;
		boost = Math.Max(0f, boostInput - 1f);
	}
}

// Shared by VehicleControl and RCCCarControllerV2.
public static class CarMotion
{
	public static float Toward(float v, float target, float step)
	{
		return v < target ? Math.Min(target, v + step) : Math.Max(target, v - step);
	}

	// Yaws with steer (-1..1, full turn rate 90 deg/s from 30 km/h up), then sets the Rigidbody's velocity along forward.
	public static void Move(Component car, float fSpeed, float fSteer, float dt)
	{
		float fRate = 90f * Math.Min(1f, Math.Abs(fSpeed) / 30f) * Math.Sign(fSpeed);
		if (fSteer != 0f && fRate != 0f) car.transform.Rotate(new Vector3(0f, fSteer * fRate * dt, 0f), Space.World);
		Vector3 v = car.transform.forward * (fSpeed / 3.6f);
		Rigidbody rb = car.GetComponent<Rigidbody>();
		if (rb)
		{
			v.y = rb.velocity.y;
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
