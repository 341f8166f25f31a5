// Stand-in for Realistic Car Controller V2 (RCar2's car): the members the game uses and a plain motion model.
using System;
using UnityEngine;

public class RCCCarControllerV2 : MonoBehaviour
{
	public WheelCollider FrontLeftWheelCollider;
	public WheelCollider FrontRightWheelCollider;
	public WheelCollider RearLeftWheelCollider;
	public WheelCollider RearRightWheelCollider;
	public float motorInput;
	public float boostInput = 1f;
	public float maxspeed = 220f;
	public float engineTorque = 750f;

	public int currentGear = 1;

	float m_fSpeed;
	float m_fRoad;

	void Awake()
	{
		if (!FrontLeftWheelCollider) FrontLeftWheelCollider = gameObject.AddComponent<WheelCollider>();
		if (!FrontRightWheelCollider) FrontRightWheelCollider = gameObject.AddComponent<WheelCollider>();
		if (!RearLeftWheelCollider) RearLeftWheelCollider = gameObject.AddComponent<WheelCollider>();
		if (!RearRightWheelCollider) RearRightWheelCollider = gameObject.AddComponent<WheelCollider>();
	}

	void Start()
	{
		m_fRoad = transform.position.y;
	}

	void Update()
	{
		float dt = Time.deltaTime;
		float fAccel = Math.Max(-1f, Math.Min(1f, motorInput));
		// Speed and movement come from CarMotion, not from wheel and Rigidbody physics as in the
		// real controller.
		m_fSpeed = CarMotion.Speed(m_fSpeed, fAccel, maxspeed * Math.Max(1f, boostInput), dt);
		float fSteer = Math.Max(-1f, Math.Min(1f, FrontLeftWheelCollider.steerAngle / 30f));
		CarMotion.Move(this, m_fSpeed, fSteer, m_fRoad, dt);

		CarMotion.Gear(m_fSpeed, maxspeed, 5, out currentGear, out _);
		// Rear-wheel drive.
		RearLeftWheelCollider.motorTorque = engineTorque * fAccel;
		RearRightWheelCollider.motorTorque = engineTorque * fAccel;
	}
}
