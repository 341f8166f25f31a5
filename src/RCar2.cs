using UnityEngine;
using CodeStage.AntiCheat .ObscuredTypes ;
using SplineUtilities;
public class RCar2 : MonoBehaviour {

	float g_fLerpRate;

	public float g_f_MaxSpeed=180;
	public string g_str_Armor = "Armor: ";
	public string g_str_Msg = string.Empty;

	public GameObject Effect_Spark;
	public GameObject Effect_Smoke_Small;
	public GameObject Effect_Smoke_Big;
	public GameObject Effect_Final_Explo;
	GameObject Effect_Smoke_Big_instance;
	/// <summary>
	/// Centre of the waypoint the car heads for next. Set_Init_Target_Dir and OnTriggerEnter set
	/// it; RePos(true) turns the car to face it.
	/// </summary>
	Vector3 g_v3Pos_Next=Vector3.zero ;
	Vector3 g_v3Pos_Next2 = Vector3.zero;
	/// <summary>
	/// ID of the last "SB_" sensor counted after the start sensor was touched; -1 until then.
	/// </summary>
	public int g_Race_nLastSetBlock=-1 ;
	/// <summary>
	/// Lap counter starting at 1. OnTriggerEnter raises it and holds it at g_nRace_TotalCircle when
	/// the race ends.
	/// </summary>
	public int g_nCircle=1;
	int g_Net_n_SendCount=1;
	public int g_nRace_TotalCircle=3;
	AudioSource SndEffect_Crash;

	public Shoot_Gun g_Script_Now_Gun0;
	public Shoot_Gun g_Script_Now_Gun1;
	public Shoot_Missile g_Script_Now_Missile;
	public Shoot_Mine g_Script_Now_Mine;
	/// <summary>
	/// Snapshot of FrontCube's block count, and in the next field how many steering passes it has
	/// stayed the same; together they clear a count that has stopped changing.
	/// </summary>
	int g_n_FrontBlockCountHere;
	int g_n_FrontBlockSameCount;
	public int nLine;
	public bool g_bPlayerControl;
	int g_n_Repos_Low_Speed_Count;
	int g_nFlipCount;
 /// <summary>
 /// Picks the track spline as the last Spline whose name contains "WP1". It hides every child
 /// ShieldUp renderer and keeps the last ShieldUp and the last FrontCube found.
 /// </summary>
 void Start()
 {
		// g_CarCtrl may already be set in the inspector; it is looked up only when empty.
		if (!g_CarCtrl)
		{
			g_CarCtrl = GetComponent<RCCCarControllerV2>();
		}
		Spline[] spl = FindObjectsOfType(typeof(Spline)) as Spline[];
		foreach (Spline splLoop in spl)
		{
			if (splLoop.name.Contains("WP1"))
			{
				spline = splLoop;
			}
		}
		Component[] objs = GetComponentsInChildren<ShieldUp>();
		foreach (ShieldUp spt in objs)
		{
			g_scp_ShieldUP = spt;
			g_scp_ShieldUP.GetComponent<Renderer>().enabled = false;
		}
		objs = GetComponentsInChildren<FrontCube>();
		foreach (FrontCube spt in objs)
		{
			g_scp_FrontCube = spt;
		}
 }
 private void MultiP_Running()
 {
 }
		/// <summary>
		/// Steering routine that Update calls each frame. It aims at the spline or the track
		/// direction, regulates speed against g_fTargetSpeed, or backs away from obstacles, and
		/// writes steer angle and motor input straight to the RCC controller.
		/// </summary>
		private void NPC_Running_T2()
		{
			// Player cars steer themselves only after finishing (stage 2) or under autopilot.
			// Stage 0 means the race has not started.
			if (g_bPlayerControl && g_nRunStage != 2 && !g_b_PlayerAutoRun)
			{
				return;
			}
			if (g_nRunStage == 0)
			{
				return;
			}
			if (!g_bPlayerControl&&(g_nGameMode == 15 || g_nGameMode == 20 || g_nGameMode == 25))
			{
				return;
			}
			// Update disables the shadow when pitch or roll passes 45 degrees, so a tipped car
			// stops steering here.
			if (!g_SShadow.enabled)
			{
				return;
			}
			// Time-slicing: with g_nTotalCar 6 and g_nCurID 2, this car steers only on passes
			// where the count modulo 6 is 2, one pass in six. Steering and motor values stay on
			// the wheel colliders in between. Autopilot steers every pass. g_nTotalCar must not be
			// 0.
			g_n_Runcount++;
			if (!g_b_PlayerAutoRun)
			{
				if (g_n_Runcount % g_nTotalCar != g_nCurID)
				{
					return;
				}
			}
			Vector3 v3_CarFWD = transform.forward;
			v3_CarFWD.y = 0f;
			Vector3 v3_CarRIG = transform.right;
			v3_CarRIG.y = 0f;
			// angle is the flat angle between heading and track direction. angle2, measured from
			// the car's right, tells the side: above 90 the direction lies to the left.
			float angle = Vector3.Angle(v3_CarFWD, g_v3_Target_Dir);
			float angle2 = Vector3.Angle(v3_CarRIG, g_v3_Target_Dir);
			int nRunMode = 0;
			Vector3 next_pos = Vector3.zero;
			// Look-ahead point grows with speed. At 20 m/s it is 10 + 10 = 20 units in front.
			next_pos = transform.position + transform.forward * (10f + GetComponent<Rigidbody>().velocity.magnitude / 2f);
			float curSpeed = GetComponent<Rigidbody>().velocity.magnitude * 3f;
			// Mode 0 follows the spline, mode 1 (angle above 80 but below 90) steers straight at
			// the track direction, and mode 2 (90 or more, or more than 50 front blocks) backs up.
			if (angle > 80f)
			{
				nRunMode = 1;
			}
			if (angle >= 90f)
			{
				nRunMode = 2;
			}
			if (g_scp_FrontCube.g_n_FrontBlockCount > 50)
			{
				nRunMode = 2;
			}
			// A new nonzero block count is snapshotted. The next check then matches at once and
			// counts 1. After more than 20 passes with no change the count is zeroed, which lets
			// mode 2 end.
			if (g_n_FrontBlockCountHere != g_scp_FrontCube.g_n_FrontBlockCount && g_scp_FrontCube.g_n_FrontBlockCount > 0)
			{
				g_n_FrontBlockCountHere = g_scp_FrontCube.g_n_FrontBlockCount;
				g_n_FrontBlockSameCount = 0;
			}
			if (g_n_FrontBlockCountHere == g_scp_FrontCube.g_n_FrontBlockCount && g_scp_FrontCube.g_n_FrontBlockCount > 0)
			{
				g_n_FrontBlockSameCount++;
				if (g_n_FrontBlockSameCount > 20)
				{
					g_n_FrontBlockSameCount = 0;
				 g_n_FrontBlockCountHere = 0;
					g_scp_FrontCube.g_n_FrontBlockCount = 0;
				}
			}
			float ang = angle;
			float ang2 = angle2;
			if (nRunMode == 0)
			{
				
				Vector3 target_Pos = Vector3.zero;
				Quaternion target_Rot = default(Quaternion);
				// Parameter of the spline point closest to the look-ahead, shifted by offset and
				// wrapped into 0..1 by wMode, which clamps by default.
				float p = SplineUtils.WrapValue(spline.GetClosestPointParam(next_pos, iterations) + offset, 0f, 1f, wMode);
			g_nAntiSODir = 1;
				target_Pos = spline.GetPositionOnSpline(p);
				target_Rot = spline.GetOrientationOnSpline(p);
				target_Pos += target_Rot * Vector3.up * 0f;
				// Shifts the aim sideways along the spline's right by g_fRaceTrackLineID.
				// g_nAntiSODir is set to 1 just above, so the sign never flips.
				target_Pos += target_Rot * Vector3.right * g_fRaceTrackLineID*g_nAntiSODir;
				Vector3 targetDir = Vector3.Normalize(target_Pos - transform.position);
				targetDir.y = 0f;
				Vector3 myFwd = transform.forward;
				myFwd.y = 0f;
				Vector3 myRig = transform.right;
				myRig.y = 0f;
				float angle_Fwd = Vector3.Angle(myFwd, targetDir);
				float angle_Rig = Vector3.Angle(myRig, targetDir);
				ang = angle_Fwd;
				ang2 = angle_Rig;
			}
			// Stored for Update, which resets the low-speed timer while this stays under 60
			// degrees.
			g_f_FaceToTargetAngle = ang;
			// Modes 0 and 1 steer by the full angle to the target, negative when it is on the
			// left. Example: target 30 degrees left gives ang 30 and ang2 120, so steer is -30.
			// g_n_HitSide is cleared here.
			if (nRunMode < 2)
			{
				g_n_HitSide = 0;
				if (ang2 > 90f)
				{
					g_CarCtrl.FrontLeftWheelCollider.steerAngle = -ang;
					g_CarCtrl.FrontRightWheelCollider.steerAngle = -ang;
		}
		else
		{
					g_CarCtrl.FrontLeftWheelCollider.steerAngle = ang;
					g_CarCtrl.FrontRightWheelCollider.steerAngle = ang;
		}
		// Speed in the same units as g_fTargetSpeed (velocity times 3). With target 100: at 106
		// the input is -1, at 103 it is 0, at 94 it is 1, and at 97 the previous input stays. The
		// +5 check runs after the plain check so it can override it.
		float spd = GetComponent<Rigidbody>().velocity.magnitude * 3f;
				if (spd > g_fTargetSpeed)
				{
					g_CarCtrl.motorInput = 0f;
				}
				if (spd > g_fTargetSpeed + 5f)
				{
					g_CarCtrl.motorInput = -1f;
				}
				if (spd < g_fTargetSpeed - 5f)
				{
					g_CarCtrl.motorInput = 1f;
				}
			}
			else if (g_n_HitSide < 2)
			{
				if (ang2 <= 90f)
				{
					g_CarCtrl.FrontLeftWheelCollider.steerAngle = -15f;
					g_CarCtrl.FrontRightWheelCollider.steerAngle = -15f;
				}
				else
				{
					g_CarCtrl.FrontLeftWheelCollider.steerAngle = 15f;
					g_CarCtrl.FrontRightWheelCollider.steerAngle = 15f;
				}
				g_CarCtrl.motorInput = -1f;
			}
			else if (g_n_HitSide == 2)
			{
				if (ang2 <= 90f)
				{
					g_CarCtrl.FrontLeftWheelCollider.steerAngle = 15f;
					g_CarCtrl.FrontRightWheelCollider.steerAngle = 15f;
				}
				else
				{
					g_CarCtrl.FrontLeftWheelCollider.steerAngle = -15f;
					g_CarCtrl.FrontRightWheelCollider.steerAngle = -15f;
				}
				g_CarCtrl.motorInput = 1f;
			}
			float fSpeedNow = GetComponent<Rigidbody>().velocity.magnitude * 3f;
			// Debug readout of the steering state for this pass.
			g_str_Msg = "steerangle " + g_CarCtrl.FrontLeftWheelCollider.steerAngle+ "targetspeed " + g_fTargetSpeed + "curspeed " + fSpeedNow + "motorinput " + g_CarCtrl.motorInput + "moving type " + nRunMode + "  fAngle Target  " + angle.ToString("0.0") + " target right " + angle2.ToString("0.0") + " hit side " + g_n_HitSide + " FC " + g_scp_FrontCube.g_n_FrontBlockCount;
		}
		/// <summary>
		/// Alternate steering routine with a fixed 88-unit look-ahead, a back-facing flag with
		/// hysteresis, and handling for being stuck on trees or pillars.
		/// </summary>
		private void NPC_Running()
		{
			if (g_bPlayerControl && g_nRunStage != 2 && !g_b_PlayerAutoRun)
			{
				return;
			}
			if (g_nRunStage == 0)
			{
				return;
			}
			if (!g_SShadow.enabled)
			{
				return;
			}
			g_n_Runcount++;
			if (!(g_b_PlayerAutoRun || g_n_Runcount % g_nTotalCar == g_nCurID))
			{
				return;
			}
			Vector3 v3_CarFWD = transform.forward;
			v3_CarFWD.y = 0f;
			float angle = Vector3.Angle(v3_CarFWD, g_v3_Target_Dir);
			g_str_Msg = "front cube  " + g_scp_FrontCube.g_n_FrontBlockCount + "  " + g_n_HitTreeCount + "  " + g_b_HitTree;
			Vector3 next_pos = Vector3.zero;
			next_pos = transform.position + transform.forward * 88f;
			float curSpeed = GetComponent<Rigidbody>().velocity.magnitude * 3f;
			// Hysteresis: under 90 degrees clears back-facing, 100 or more sets it, and 90 to 100
			// keeps the previous state.
			if (angle < 90f)
			{
				g_b_BackFacing = false;
			}
			if (angle >= 100f)
			{
				g_b_BackFacing = true;
			}
			// Same reset of a block count that has stopped changing as in NPC_Running_T2, but
			// after more than 10 passes.
			if (g_n_FrontBlockCountHere == g_scp_FrontCube.g_n_FrontBlockCount && g_n_FrontBlockCountHere != 0)
			{
				g_n_FrontBlockSameCount++;
				if (g_n_FrontBlockSameCount > 10)
				{
					g_n_FrontBlockSameCount = 0;
				 g_n_FrontBlockCountHere = 0;
					g_scp_FrontCube.g_n_FrontBlockCount = 0;
				}
			}
			// A rising block count above 50 after a tree hit forces the reverse branch. The next
			// check drops it once FrontCube reports 0.
			if (g_scp_FrontCube.g_n_FrontBlockCount > 50 && g_scp_FrontCube.g_n_FrontBlockCount > g_n_FrontBlockCountHere && g_b_HitTree)
			{
				g_n_FrontBlockCountHere = g_scp_FrontCube.g_n_FrontBlockCount;
				g_b_BackFacing = true;
			}
			if (g_scp_FrontCube.g_n_FrontBlockCount == 0 && g_b_BackFacing && g_b_HitTree)
			{
				g_b_BackFacing = false;
			}
			// While backing up, the aim is the spline point nearest the next waypoint instead of
			// the look-ahead.
			if (g_b_BackFacing)
			{
				next_pos = g_v3Pos_Next;
			}
			else
			{
				next_pos = transform.position + transform.forward * 88f;
			}
			Vector3 target_Pos = Vector3.zero;
			Quaternion target_Rot = default(Quaternion);
			float p = SplineUtils.WrapValue(spline.GetClosestPointParam(next_pos, iterations) + offset, 0f, 1f, wMode);
			g_nAntiSODir = 1;
			target_Pos = spline.GetPositionOnSpline(p);
			target_Rot = spline.GetOrientationOnSpline(p);
			target_Pos += target_Rot * Vector3.up * 0f;
			target_Pos += target_Rot * Vector3.right * g_fRaceTrackLineID*g_nAntiSODir;
			Vector3 targetDir = Vector3.Normalize(target_Pos - transform.position);
			targetDir.y = 0f;
			Vector3 myFwd = transform.forward;
			myFwd.y = 0f;
			Vector3 myRig = transform.right;
			myRig.y = 0f;
			float angle_Fwd = Vector3.Angle(myFwd, targetDir);
			float angle_Rig = Vector3.Angle(myRig, targetDir);
			float lfBrake = 1f;
			float steer = 0f;
			float ang = angle_Fwd;
			g_f_FaceToTargetAngle = angle_Fwd;
			if (!g_b_BackFacing)
			{
				if (angle_Rig > 90f)
				{
					g_CarCtrl.FrontLeftWheelCollider.steerAngle = -ang;
					g_CarCtrl.FrontRightWheelCollider.steerAngle = -ang;
		}
		else
		{
					g_CarCtrl.FrontLeftWheelCollider.steerAngle = ang;
					g_CarCtrl.FrontRightWheelCollider.steerAngle = ang;
		}
		float spd = GetComponent<Rigidbody>().velocity.magnitude * 3f;
				if (spd > g_fTargetSpeed)
				{
					g_CarCtrl.motorInput = 0f;
				}
				if (spd > g_fTargetSpeed + 5f)
				{
					g_CarCtrl.motorInput = -1f;
				}
				if (spd < g_fTargetSpeed - 5f)
				{
					g_CarCtrl.motorInput = 1f;
				}
				// Stuck on a tree during the race with over 10 blocks: reverse while steering for
				// 19 passes, then clear every tree and block counter.
				if (g_nRunStage == 1 && g_b_HitTree && g_scp_FrontCube.g_n_FrontBlockCount > 10)
				{
					g_n_HitTreeCount++;
					float spdt = GetComponent<Rigidbody>().velocity.magnitude * 3f;
					if (g_n_HitTreeCount < 20)
					{
						g_CarCtrl.motorInput = -1f;
						if (angle_Rig > 90f)
						{
							g_CarCtrl.FrontLeftWheelCollider.steerAngle = -ang;
							g_CarCtrl.FrontRightWheelCollider.steerAngle = -ang;
						}
						else
						{
							g_CarCtrl.FrontLeftWheelCollider.steerAngle = ang;
							g_CarCtrl.FrontRightWheelCollider.steerAngle = ang;
						}
					}
					else
					{
						g_n_HitTreeCount = 0;
						g_n_FrontBlockCountHere = 0;
						g_scp_FrontCube.g_n_FrontBlockCount = 0;
						g_b_HitTree = false;
						print("hit tree close");
					}
				}
			}
			else
			{
				// Reverse with the wheels at 10 degrees, signed against the target's side.
				if (angle_Rig <= 90f)
				{
					g_CarCtrl.FrontLeftWheelCollider.steerAngle = -10f;
					g_CarCtrl.FrontRightWheelCollider.steerAngle = -10f;
				}
				else
				{
					g_CarCtrl.FrontLeftWheelCollider.steerAngle = 10f;
					g_CarCtrl.FrontRightWheelCollider.steerAngle = 10f;
				}
				g_CarCtrl.motorInput = -1f;
			}
		}
		/// <summary>
		/// Snaps the car to the closest spline point, height included, and keeps its rotation. With
		/// bReqFace2Next it moves instead to the last reached waypoint centre, faces the next one
		/// and clears tree and block state. Either way the facing-back and low-speed timers
		/// restart.
		/// </summary>
		private void RePos(bool bReqFace2Next)
		{
			Vector3 v3_Pos_Curr = transform.position;
			Vector3 target_Pos = Vector3.zero;
			Quaternion target_Rot = default(Quaternion);
			float p = SplineUtils.WrapValue(spline.GetClosestPointParam(v3_Pos_Curr, iterations) + offset, 0f, 1f, wMode);
			target_Pos = spline.GetPositionOnSpline(p);
			transform.position = target_Pos;
			if (bReqFace2Next)
			{
				transform.position = g_v3Pos_Curr;
				transform.LookAt(g_v3Pos_Next);
				g_b_HitTree = false;
				g_n_HitTreeCount = 0;
			 g_n_FrontBlockCountHere = 0;
				g_scp_FrontCube.g_n_FrontBlockCount = 0;
			}
			g_f_FacingBackTime = 0f;
			g_f_LowSpeedTimeCount = 0f;
		}
 void Update()
 {
		// Paused game: nothing runs, so timers do not advance.
		if (Time.timeScale == 0f)
		{
			return;
		}
		// One-time setup on the first unpaused frame. It needs gDat_Battle.lis_WayPoint filled.
		// g_v3Pos_Curr starts at the spawn point, so distance counting begins from there.
		if (g_b_InitG)
		{
			g_b_InitG = false;
			Set_Init_Target_Dir();
			g_v3Pos_Curr = transform.position;
			g_SShadow = GetComponentInChildren<LostPolygon.SwiftShadows.SwiftShadow>();
			gobj_Heli_0 = Resources.Load("PreFabWeap/Heli_0", typeof(GameObject)) as GameObject;
		}
		// Steering runs before Anti_Back_Running, so a RePos there takes effect on top of this
		// frame's steering output.
		MultiP_Running();
		NPC_Running_T2();
		mv_Speed_Up_Running();
		Anti_Back_Running();
		CPU_Run();
		SpeedUpLight();
		ShieldUp_Update();
		// Recovery: under 10 speed units for more than 10 seconds repositions the car. DeltaAngle
		// maps pitch 350 to -10, so more than 30 degrees of nose tilt either way, or a tree hit,
		// returns it to the waypoint facing forward. Otherwise it snaps onto the spline.
		if (g_nRunStage == 1 || g_b_HitTree)
		{
			float curSpeed = GetComponent<Rigidbody>().velocity.magnitude * 3f;
			if (curSpeed < 10f)
			{
				g_f_LowSpeedTimeCount += Time.deltaTime;
				if (g_f_LowSpeedTimeCount > 10f)
				{
					g_f_LowSpeedTimeCount = 0f;
					if (Mathf.Abs(Mathf.DeltaAngle(0f, transform.eulerAngles.x)) > 30f)
					{
						RePos(true);
		}
		else if (!g_b_HitTree)
		{
						RePos(false);
					}
					else
					{
						RePos(true);
					}
				}
			}
			else
			{
				g_f_LowSpeedTimeCount = 0f;
			}
			// Reaching 80 speed units ends tree-stuck handling.
			if (curSpeed > 80f && g_b_HitTree)
			{
				g_b_HitTree = false;
				g_n_HitTreeCount = 0;
			 g_n_FrontBlockCountHere = 0;
				g_scp_FrontCube.g_n_FrontBlockCount = 0;
				print("hit tree release");
			}
		}
		// While racing, facing within 60 degrees of the target with no tree hit keeps the
		// low-speed timer at 0. The low-speed reposition therefore fires only when the car is
		// badly misaligned or stuck on a tree.
		if (g_nRunStage == 1 && g_f_FaceToTargetAngle < 60f && !g_b_HitTree)
		{
			g_f_LowSpeedTimeCount = 0f;
		}
		if (g_nRunStage == 1)
		{
			g_fCircleTime += Time.deltaTime;
		}
		if (g_b_Start_Distance_Count && !g_b_Req_StopCount_Distance)
		{
			// Live flat distance from the last reached waypoint centre. OnTriggerEnter resets it
			// and banks whole legs.
			Vector3 dis_v3 = transform.position - g_v3Pos_Curr;
			dis_v3.y = 0f;
			g_Race_fRunLength = Vector3.Magnitude(dis_v3);
		}
		// Fell below ground level: back to the last waypoint, facing the next.
		if (transform.position.y < 0f)
		{
			RePos(true);
		}
		if (g_bRun && g_nRunStage == 1)
		{
			g_faccRaceTime += Time.deltaTime;
		}
		bool bPar = true;
		// Euler angles run 0 to 360, so pitch or roll between 45 and 315, except exactly 180,
		// counts as tipped. Example: x 330 (-30) is upright, x 300 is tipped.
		if (transform.eulerAngles.x > 45f && transform.eulerAngles.x < 180f || transform.eulerAngles.x < 315f && transform.eulerAngles.x > 180f)
		{
			bPar = false;
		}
		else if (transform.eulerAngles.z > 45f && transform.eulerAngles.z < 180f || transform.eulerAngles.z < 315f && transform.eulerAngles.z > 180f)
		{
			bPar = false;
		}
		g_SShadow.enabled = bPar;
		Net_SendInfo();
 }

		/// <summary>
		/// Sends this car's wheel torques, gear, velocity, pose, inputs and weapon orientation,
		/// only for the player car in modes 15, 20 and 25. The counter goes 1, 2, 3, sends at 3 and
		/// resets, so one frame in three. g_nSID numbers each send.
		/// </summary>
		private void Net_SendInfo()
		{
			if (!g_bPlayerControl)
			{
				return;
			}
			if (g_nGameMode == 15 || g_nGameMode == 20 || g_nGameMode == 25)
			{
				g_nNetSendCount++;
				int nPosType = 2;
				if (g_nGameMode != 25)
				{
					nPosType = 0;
				}
				if (g_nNetSendCount > 2)
				{
					g_nNetSendCount = 0;
					NetCoreWork.Send2O_CarInfo(g_nSID, g_CarCtrl.FrontLeftWheelCollider.motorTorque, g_CarCtrl.FrontRightWheelCollider.motorTorque, g_CarCtrl.RearLeftWheelCollider.motorTorque, g_CarCtrl.RearRightWheelCollider.motorTorque, g_CarCtrl.currentGear, g_CarCtrl.GetComponent<Rigidbody>().velocity, transform.position, transform.forward, transform.rotation, g_CarCtrl.motorInput, g_CarCtrl.boostInput, g_CarCtrl.maxspeed, g_CarCtrl.FrontLeftWheelCollider.steerAngle, g_Script_Now_Missile.g_n_WeaponOritent);
				g_nSID++;
				}
		}
		}
		/// <summary>
		/// While boost is above 1 the counter cycles 1, 2, 3 with the lights on, and at 4 resets to
		/// 0 with them off: three frames on, one off. When boost ends the lights go off once and
		/// stage 1 stops the loop repeating.
		/// </summary>
		private void SpeedUpLight()
 {
			if (g_CarCtrl.boostInput > 1f)
			{
				g_n_SpeedUp_Count++;
				g_n_SpeedUpStage = 0;
				bool bLightOn = true;
				if (g_n_SpeedUp_Count > 3)
				{
					g_n_SpeedUp_Count = 0;
					bLightOn = false;
				}
				for (int n = 0; n < RedLightsSpeedUp.Length; n++)
				{
					RedLightsSpeedUp[n].enabled = bLightOn;
				}
			}
			else if (g_n_SpeedUpStage == 0)
			{
				g_n_SpeedUpStage = 1;
				for (int n = 0; n < RedLightsSpeedUp.Length; n++)
				{
					RedLightsSpeedUp[n].enabled = false;
				}
			}
 }
		/// <summary>
		/// Command entry used by player input and CPU_Run. nType 2 fires a gun, 3 a missile, 4 a
		/// mine, 5 boosts, 6 and 7 set and clear the brake flag, 12 raises the shield. Any other
		/// value only requests a UI update. Each shot is mirrored over the network in modes 15, 20
		/// and 25.
		/// </summary>
		public void Car_Touch_Ctrl(int nType, int _Dir, int nPara0, int nPara1)
		{
			float new_Local_Speed = GetComponent<Rigidbody>().velocity.magnitude * 14f;
			float lfBrakeMag = 1f;
			new_Local_Speed = Mathf.Clamp(new_Local_Speed, 50f, 190f);
			lfBrakeMag = 1.25f - new_Local_Speed / 200f;
			bool bFire = false;
			switch (nType)
			{
				case 2:
					if ((int)g_nItem_Gun > 0)
					{
						g_nItem_Gun--;
						// Guns alternate sides on each shot. The side flips and ammo is spent even
						// when that side's gun script is missing.
						if (g_GunShotSide == 0)
						{
							if (g_Script_Now_Gun0)
							{
								g_Script_Now_Gun0.Fire_Start(0, nPara0, g_nWD_L_Gun);
								if (g_nGameMode== 15 || g_nGameMode == 20 || g_nGameMode == 25)
								{
									NetCoreWork.Send2O_CarShoot(2, 0, nPara0, g_nWD_L_Gun);
								}
							}
							g_GunShotSide = 1;
			}
			else
			{
							if (g_Script_Now_Gun1)
							{
								g_Script_Now_Gun1.Fire_Start(1, nPara0, g_nWD_L_Gun);
								if (g_nGameMode== 15 || g_nGameMode == 20 || g_nGameMode == 25)
								{
									NetCoreWork.Send2O_CarShoot(2, 1, nPara0, g_nWD_L_Gun);
								}
							}
							g_GunShotSide = 0;
						}
					}
					break;
				case 3:
					{
						bFire = false;
						// nPara0 picks the missile type: 0 ground, 1 air, 2 zeus. Air and zeus
						// also need their allow flags from Update_Inside_Property, and every type
						// needs nPara1 0. Ammo is spent before the launcher script is checked.
						if ((int)g_nItem_Missile > 0 && nPara1 == 0 && nPara0 == 0)
						{
							g_nItem_Missile--;
							bFire = true;
						}
						else if ((int)g_nItem_Missile_AIR > 0 && nPara1 == 0 && nPara0 == 1 && g_b_Missile_Air_Allow)
						{
							g_nItem_Missile_AIR--;
							bFire = true;
						}
						else if ((int)g_nItem_Missile_ZEUS > 0 && nPara1 == 0 && nPara0 == 2 && g_b_Missile_Zeus_Allow)
						{
							g_nItem_Missile_ZEUS--;
							bFire = true;
						}
						if (bFire && g_Script_Now_Missile)
						{
							g_Script_Now_Missile.Fire_Start(g_nWD_L_Launcher, nPara0);
							if (g_nGameMode== 15 || g_nGameMode == 20 || g_nGameMode == 25)
							{
								NetCoreWork.Send2O_CarShoot(3, g_nWD_L_Launcher, nPara0, -99);
							}
						}
						break;
					}
				case 4:
					if ((int)g_nItem_Mine > 0 && g_Script_Now_Mine)
					{
						g_nItem_Mine--;
						if (g_Script_Now_Mine)
						{
							g_Script_Now_Mine.Fire_Start();
							if (g_nGameMode == 15 || g_nGameMode == 20 || g_nGameMode == 25)
							{
								NetCoreWork.Send2O_CarShoot(4, -99, -99, -99);
							}
						}
					}
					break;
				case 5:
					if ((int)g_nItem_Speed > 0)
					{
						g_nItem_Speed--;
						// Boost strength comes from the turbo upgrade, e.g. 1.3. mv_Speed_Up
						// starts a 5-second timer, after which mv_Speed_Up_Running puts boostInput
						// back to 1.
						g_CarCtrl.boostInput = g_turbo_f_boost;
						mv_Speed_Up();
					}
					break;
				case 6:
					g_bBrake = true;
					break;
				case 7:
					g_bBrake = false;
					break;
				case 12:
					if ((int)g_nItem_Shield > 0)
					{
						g_nItem_Shield--;
						ShieldUp_Enable();
						if (g_nGameMode == 15 || g_nGameMode == 20 || g_nGameMode == 25)
						{
							NetCoreWork.Send2O_CarShoot(12, -99, -99, -99);
						}
					}
					break;
			}
			// Every call, including ones that fire nothing, requests a UI refresh.
			g_bReqUIUpdate = true;
		}
		float roll;
		float pitch;
		float yaw;
		bool g_b_InitRotSet;
		public void Set_Init_Rot(float fInitAngle)
		{
			g_f_Init_RotY = fInitAngle;
		}
		public void SetCarKit_Sound_Flag(int _Flag)
		{
		}
		public void WeaponRot2View(int _View)
		{
		}
		bool g_b_Missile_Air_Allow;
		bool g_b_Missile_Zeus_Allow;
		int g_n_Count2FinalExplo;
		float g_f_Time2FinalExplo;
		bool g_b_Start_Distance_Count;
		bool g_b_Req_StopCount_Distance;
		public float g_faccRaceTime;
		bool g_b_Req_FinalExplo;
		bool g_b_HitByOtherJet;
		GameObject gobj_DatBattle;
		gDat_Battle scp_DatBattle;
		int g_nChangeLineCount;
		bool g_b_HitTree;
		float g_fSteerWheel;
		public float g_f_BoostTime;
		public bool g_b_PlayerAutoRun;
		public RCCCarControllerV2 g_CarCtrl;
		GameObject gobj_Heli_0;
		FrontCube g_scp_FrontCube;
		ShieldUp g_scp_ShieldUP;
		Spline spline;
		float g_f_ShieldUpTime;
		int g_n_ShieldUPStage;
		int g_n_ShieldUP_BlinkCount;
		public float offset;
		public Light[] RedLightsSpeedUp;
		/// <summary>
		/// Applies the loadout. It shows the chosen weapon models, keeps the matching fire scripts,
		/// recolours the body and reads the upgrade levels from XML_DB. It then sets the air and
		/// zeus missile flags and makes remote cars in networked modes kinematic.
		/// </summary>
		public void Update_Inside_Property()
		{
			if (!g_CarCtrl)
			{
				g_CarCtrl = GetComponent<RCCCarControllerV2>();
			}
			// Every launcher shows the chosen launcher and rocket models; the one whose model ID
			// matches becomes the active missile script.
			Component[] spts = GetComponentsInChildren<Shoot_Missile>();
			foreach (Shoot_Missile spt in spts)
			{
				spt.BodyShow(g_nWD_L_Launcher, g_nWD_L_Rocket_G, g_nWD_L_Rocket_A, g_nWD_L_Rocket_Z);
				if (spt.g_nModel_ID == g_nWD_L_Launcher)
				{
					g_Script_Now_Missile = spt;
				}
			}
			spts = GetComponentsInChildren<SMis_Disp>();
			foreach (SMis_Disp spt in spts)
			{
				spt.BodyShow(g_nWD_L_Launcher);
			}
			spts = GetComponentsInChildren<Shoot_Gun>();
			foreach (Shoot_Gun spt in spts)
			{
				spt.BodyShow(g_nWD_L_Gun);
				// Side 0 and side 1 guns of the chosen model fill the two slots that
				// Car_Touch_Ctrl alternates between.
				if (spt.g_nModel_ID == g_nWD_L_Gun && spt.g_nGunPosSide == 0)
				{
					g_Script_Now_Gun0 = spt;
				}
				if (spt.g_nModel_ID == g_nWD_L_Gun && spt.g_nGunPosSide == 1)
				{
					g_Script_Now_Gun1 = spt;
				}
			}
			spts = GetComponentsInChildren<SGun_Disp>();
			foreach (SGun_Disp spt in spts)
			{
				spt.BodyShow(g_nWD_L_Gun);
			}
			spts = GetComponentsInChildren<Shoot_Mine>();
			foreach (Shoot_Mine spt in spts)
			{
				spt.BodyShow(g_nWD_L_Mine);
				g_Script_Now_Mine = spt;
			}
			spts = GetComponentsInChildren<BodyClr>();
			foreach (BodyClr spt in spts)
			{
				spt.ChangeClr(g_n_CS0_Color);
			}
			string str_Value = string.Empty;
			// Engine rows (type 1) at the car's engine level: the first '_' field becomes max
			// speed. If several rows match, the last one wins.
			for (int n = 0; n < XML_DB.g_lis_cardetail.Count; n++)
			{
				if ((int)XML_DB.g_lis_cardetail[n].nT == 1 && (int)XML_DB.g_lis_cardetail[n].nLv == g_n_CS1_Engine)
				{
					str_Value = (string)XML_DB.g_lis_cardetail[n].strContent;
					string[] str_ele = str_Value.Split('_');
					float lfMaxSpeed = float.Parse(str_ele[0]);
					g_CarCtrl.maxspeed = lfMaxSpeed;
					print("maxspeed " + g_CarCtrl.maxspeed);
				}
			}
			for (int n = 0; n < XML_DB.g_lis_cardetail.Count; n++)
			{
				if ((int)XML_DB.g_lis_cardetail[n].nT == 2 && (int)XML_DB.g_lis_cardetail[n].nLv == g_n_CS2_Turbo)
				{
					str_Value = (string)XML_DB.g_lis_cardetail[n].strContent;
					string[] str_ele = str_Value.Split('_');
					// Turbo rows: a first field of 30 gives (30 + 100) / 100 = 1.3 as the boost
					// input.
					g_turbo_f_boost = (float.Parse(str_ele[0]) + 100f) / 100f;
					g_turbo_f_lastingTime = 5f;
				}
			}
			for (int n = 0; n < XML_DB.g_lis_cardetail.Count; n++)
			{
				if ((int)XML_DB.g_lis_cardetail[n].nT == 3 && (int)XML_DB.g_lis_cardetail[n].nLv == g_n_CS3_Gear)
				{
					str_Value = (string)XML_DB.g_lis_cardetail[n].strContent;
					string[] str_ele = str_Value.Split('_');
					// Gear rows: a first field of 2.5 gives an engine torque of 250.
					g_CarCtrl.engineTorque = float.Parse(str_ele[0]) * 100f;
					print("engine torgue " + g_CarCtrl.engineTorque);
				}
			}
			float fWheel = 0f;
			float fSusp = 0f;
			for (int n = 0; n < XML_DB.g_lis_cardetail.Count; n++)
			{
				if ((int)XML_DB.g_lis_cardetail[n].nT == 4 && (int)XML_DB.g_lis_cardetail[n].nLv == g_n_CS4_Wheel)
				{
					str_Value = (string)XML_DB.g_lis_cardetail[n].strContent;
					string[] str_ele = str_Value.Split('_');
					fWheel = float.Parse(str_ele[0]);
				}
			}
			for (int n = 0; n < XML_DB.g_lis_cardetail.Count; n++)
			{
				if ((int)XML_DB.g_lis_cardetail[n].nT == 6 && (int)XML_DB.g_lis_cardetail[n].nLv == g_n_CS6_susp)
				{
					str_Value = (string)XML_DB.g_lis_cardetail[n].strContent;
					string[] str_ele = str_Value.Split('_');
					fSusp = float.Parse(str_ele[0]);
				}
			}
			// Launcher detail: with at least 4 '_' fields, a "1" in field 1 allows air missiles
			// and a "1" in field 2 allows zeus. These flags are only ever set here, never cleared.
			str_Value = XML_DB.Get_WeaponDetail_Content(0, 0, g_nWD_L_Launcher);
			string[] str_wds = str_Value.Split('_');
			if (str_wds.Length >= 4)
			{
				string str_Ver = str_wds[1];
				if (str_Ver == "1")
				{
					g_b_Missile_Air_Allow = true;
				}
				str_Ver = str_wds[2];
				if (str_Ver == "1")
				{
					g_b_Missile_Zeus_Allow = true;
				}
			}
			if (g_nGameMode == 15 || g_nGameMode == 20 || g_nGameMode == 25)
			{
				if (!g_bPlayerControl)
				{
					// Remote cars in networked modes are kinematic, so physics does not move them.
					GetComponent<Rigidbody>().isKinematic = true;
				}
			}
		}
		public void Init_Set_TargetPos()
		{
		}
		/// <summary>
		/// Stage 0 waits, 1 races, 2 is finished or wrecked. Collisions and the lap logic also set
		/// 2.
		/// </summary>
		public void RunStart(int _stage)
		{
			g_nRunStage = _stage;
		}
		private void OnCollisionEnter(Collision collision)
		{
			if (collision.contacts.Length <= 0)
			{
				return;
			}
			// bIn is true when the first contact lies in the front half of the car, measured flat.
			bool bIn = false;
			if (collision.contacts.Length > 0)
			{
				Vector3 targetDir = collision.contacts[0].point - transform.position;
				targetDir.y = 0f;
				float angle = Vector3.Angle(transform.forward, targetDir);
				bIn = angle < 90f;
			}
			ContactPoint[] contacts = collision.contacts;
			foreach (ContactPoint contact in contacts)
			{
				Debug.DrawRay(contact.point, contact.normal, Color.white);
			}
			if (collision.gameObject.name.Contains("Bullet"))
			{
				// An active shield ignores bullets.
				if (g_n_ShieldUPStage != 0)
				{
					return;
				}
				bullet bullet = collision.gameObject.GetComponent<bullet>();
				float rndAngle = 0f;
				if (bullet)
				{
					// A bullet turns the car by a random yaw within plus or minus its power in
					// degrees and cuts the motor to half reverse.
					rndAngle = UnityEngine.Random.Range(-bullet.g_nDestoryPower, bullet.g_nDestoryPower);
				}
				Vector3 vCarAngle = transform.eulerAngles;
				vCarAngle.y += rndAngle;
				transform.rotation = Quaternion.Euler(vCarAngle);
				g_CarCtrl.motorInput = -0.5f;
			g_n_Hit_Brake_Count = bullet.g_nDestoryPower;
			 g_n_Non_Accel_Count = 0;
				g_n_Non_Accel_Level = 10;
				// In mode 10 remote cars snap back to their network position after any hit.
				if (!g_bPlayerControl && g_nGameMode == 10)
				{
					transform.position = g_Net_v3_Pos;
				}
			}
			else if (collision.gameObject.name.Contains("Tree"))
			{
				// Only a front hit while driving forward marks the car stuck on a tree, which
				// steering and recovery react to.
				if (bIn && g_CarCtrl.motorInput > 0f)
				{
					g_b_HitTree = true;
				}
				if (g_nGameMode == 2)
				{
					// Mode 2 armor loss is 100 - armor * 10, so armor 3 loses 70. At 0 the car
					// finishes its run and stops.
					g_nArmorDefend -= 100 - g_nArmor * 10;
					if (g_nArmorDefend <= 0)
					{
						g_nArmorDefend = 0;
						g_nRunStage = 2;
						g_bRun = false;
					}
				}
			}
			else if (collision.gameObject.name.Contains("Pillar"))
			{
				if (bIn && g_CarCtrl.motorInput > 0f)
				{
					g_b_HitTree = true;
				}
				print("hit Pillar ");
				if (g_nGameMode == 2)
				{
					g_nArmorDefend -= 100 - g_nArmor * 10;
					if (g_nArmorDefend <= 0)
					{
						g_nArmorDefend = 0;
						g_nRunStage = 2;
						g_bRun = false;
					}
				}
			}
			else if (collision.gameObject.name.Contains("Missile"))
			{
				if (g_n_ShieldUPStage != 0)
				{
					return;
				}
				Missile missile = collision.gameObject.GetComponent<Missile>();
				float lfForceAmount = 0f;
				if (missile)
				{
					// Missile damage is power minus current armor points, none where that is
					// negative. The difference also scales the upward knock, 1000 per point.
					lfForceAmount = (float)missile.g_nDestoryPower - (float)g_nArmorDefend;
				}
			g_n_Non_Accel_Count = 0;
				g_n_Non_Accel_Level = 60;
				Vector3 Par_spawnPosition = default(Vector3);
				Par_spawnPosition.x = UnityEngine.Random.Range(-0.5f, 0.5f);
				Par_spawnPosition.y = 0f;
				Par_spawnPosition.z = UnityEngine.Random.Range(-0.5f, 0.5f);
				Vector3 liftForce = Vector3.up * lfForceAmount * 1000f;
				GetComponent<Rigidbody>().AddForceAtPosition(liftForce, transform.position + Par_spawnPosition);
				Rand_LineID();
				// The smoke effect follows the car through followObj.
				Quaternion spawnRotation = Quaternion.FromToRotation(Vector3.up, Vector3.zero);
				Vector3 spawnPosition = transform.position;
				GameObject gobj_tmp = Instantiate(Effect_Smoke_Small, spawnPosition, spawnRotation) as GameObject;
				followObj spt = gobj_tmp.GetComponent<followObj>();
				spt.follow_GObj = gameObject;
				if (!g_bPlayerControl && g_nGameMode == 10)
				{
					transform.position = g_Net_v3_Pos;
				}
				if (g_nGameMode == 2)
				{
					// Missile damage is applied only in mode 2.
					g_nArmorDefend -= Mathf.Max((int)lfForceAmount, 0);
					if (g_nArmorDefend <= 0)
					{
						g_nArmorDefend = 0;
						g_nRunStage = 2;
						g_bRun = false;
					}
				}
			}
			else if (collision.gameObject.name.Contains("Car"))
			{
				// Car-to-car contact spawns sparks at the first contact and picks a new lateral
				// line, so the autopilot drifts to another lane.
				ContactPoint contactPoint = collision.contacts[0];
				Quaternion rotation = Quaternion.FromToRotation(Vector3.up, contactPoint.normal);
				Vector3 point = contactPoint.point;
				GameObject tmp_GObj = Instantiate(Effect_Spark, point, rotation) as GameObject;
				Vector3 targetDir = collision.gameObject.transform.position - transform.position;
				float angle = Vector3.Angle(transform.forward, targetDir);
				if (!g_bPlayerControl && g_nGameMode == 10)
				{
					transform.position = g_Net_v3_Pos;
				}
				Rand_LineID();
			}
			else if (collision.gameObject.name.Contains("SIDE_OUT"))
			{
				if (g_nGameMode == 2)
				{
					g_nArmorDefend -= 100 - g_nArmor * 10;
					if (g_nArmorDefend <= 0)
					{
						g_nArmorDefend = 0;
						g_nRunStage = 2;
						g_bRun = false;
					}
				}
				// Side-out hit in front sets 1 so steering reverses; a hit behind sets 2 so it
				// drives forward.
				if (bIn)
				{
					g_n_HitSide = 1;
				}
				else
				{
					g_n_HitSide = 2;
				}
				Rand_LineID();
				ContactPoint contactPoint = collision.contacts[0];
				Quaternion rotation = Quaternion.FromToRotation(Vector3.up, contactPoint.normal);
				Vector3 point = contactPoint.point;
				GameObject tmp_GObj = Instantiate(Effect_Spark, point, rotation) as GameObject;
				if (!g_bPlayerControl && g_nGameMode == 10)
				{
					transform.position = g_Net_v3_Pos;
				}
			}
			else if (collision.gameObject.name.Contains("Mine"))
			{
				Mine mine = collision.gameObject.GetComponent<Mine>();
				// Mine lift is power minus armor points, unclamped, times 1000. Mines apply no
				// armor damage.
				float lfForceAmount = (float)mine.g_nDestoryPower - (float)g_nArmorDefend;
		 g_n_Hit_Brake_Count = 3;
			 g_n_Non_Accel_Count = 0;
				g_n_Non_Accel_Level = 120;
				Vector3 Par_spawnPosition = default(Vector3);
				Par_spawnPosition.x = UnityEngine.Random.Range(-0.5f, 0.5f);
				Par_spawnPosition.y = 0f;
				Par_spawnPosition.z = UnityEngine.Random.Range(-0.5f, 0.5f);
				Vector3 liftForce = Vector3.up * lfForceAmount * 1000f;
				GetComponent<Rigidbody>().AddForceAtPosition(liftForce, transform.position + Par_spawnPosition);
				if (!g_bPlayerControl && g_nGameMode == 10)
				{
					transform.position = g_Net_v3_Pos;
				}
			}
			else if (collision.gameObject.name.Contains("traps"))
			{
		// Traps slow the car and apply the same fixed mode 2 armor loss as walls.
		g_n_Hit_Brake_Count = 10;
			 g_n_Non_Accel_Count = 0;
				g_n_Non_Accel_Level = 10;
				if (g_nGameMode == 2)
				{
					g_nArmorDefend -= 100 - g_nArmor * 10;
					if (g_nArmorDefend <= 0)
					{
						g_nArmorDefend = 0;
						g_nRunStage = 2;
						g_bRun = false;
					}
				}
			}
		}
		/// <summary>
		/// Only restarts the 5-second timer. Boost strength is set by Car_Touch_Ctrl, so a
		/// Sensor_Acc trigger extends an active boost without raising it.
		/// </summary>
		public void mv_Speed_Up()
		{
			g_f_BoostTime = 5f;
		}
		/// <summary>
		/// Remote cars in networked modes skip this. The timer stops at 0 and then holds boostInput
		/// at 1 every frame.
		/// </summary>
		private void mv_Speed_Up_Running()
		{
			if (g_nGameMode == 15 || g_nGameMode == 20 || g_nGameMode == 25)
			{
				if (!g_bPlayerControl)
				{
					return;
				}
			}
			g_f_BoostTime -= Time.deltaTime;
			if (g_f_BoostTime < 0f)
			{
				g_f_BoostTime = 0f;
				g_CarCtrl.boostInput = 1f;
			}
		}
		/// <summary>
		/// Auto Pilot
		/// </summary>
		private void Set_Init_Target_Dir()
		{
			int nTargetWP;
			if (g_bClockWise)
			{
				nTargetWP = 1;
			}
			else
			{
				nTargetWP = gDat_Battle.lis_WayPoint.Count - 1;
			}
			g_v3Pos_Next = gDat_Battle.lis_WayPoint[0].v3Centre;
			g_v3Pos_Next2 = gDat_Battle.lis_WayPoint[nTargetWP].v3Centre;
			g_v3_Target_Dir = gDat_Battle.lis_WayPoint[nTargetWP].v3Centre - gDat_Battle.lis_WayPoint[0].v3Centre;
			g_v3_Target_Dir.y = 0f;
		}
		/// <summary>
		/// Under 60 degrees from the track direction clears the facing-back timer, and 60 to 100
		/// holds it. At 100 or more it counts up, and after more than 5 seconds RePos(true) puts
		/// the car back on its waypoint.
		/// </summary>
		private void Anti_Back_Running()
		{
			Vector3 myFwd = transform.forward;
			myFwd.y = 0f;
			Vector3 myRig = transform.right;
			myRig.y = 0f;
			float angle_Fwd = Vector3.Angle(myFwd, g_v3_Target_Dir);
			float angle_Rig = Vector3.Angle(myRig, g_v3_Target_Dir);
			if (angle_Fwd < 60f)
			{
				g_f_FacingBackTime = 0f;
			}
			if (angle_Fwd >= 100f)
		{
				g_f_FacingBackTime += Time.deltaTime;
				if (g_f_FacingBackTime > 5f)
				{
					RePos(true);
					g_f_FacingBackTime = 0f;
				}
				float spd = GetComponent<Rigidbody>().velocity.magnitude * 3f;
				if (spd > 80f && g_f_FacingBackTime > 10f)
				{
					transform.LookAt(g_v3Pos_Next);
				}
			}
		}
		int g_n_PrevReachID = -1;
		/// <summary>
		/// Sensors are named "SB_&lt;id&gt;". Touching sensor 0 the first time starts distance
		/// counting and enables the waypoint logic. Touching sensor 68 sets the half flag a lap
		/// needs. "Sensor_Acc" triggers only refresh the boost timer.
		/// </summary>
		private void OnTriggerEnter(Collider other)
		{
			int wp_ID = 0;
			int wp_ID_Prev = 0;
			int wp_ID_Next = 0;
			int wp_ID_Next2 = 0;
			if (other.gameObject.name.Contains("SB_"))
			{
				string[] words = other.gameObject.name.Split('_');
				wp_ID = int.Parse(words[1]);
				wp_ID_Prev = wp_ID;
				if (!g_b_ZeroWPTouch && wp_ID_Prev == 0)
				{
					g_b_Start_Distance_Count = true;
					g_b_ZeroWPTouch = true;
				}
				if (!g_b_HalfWPTouch && wp_ID == 68)
				{
					g_b_HalfWPTouch = true;
				}
			}
			else if (other.gameObject.name.Contains("Sensor_Acc"))
			{
				mv_Speed_Up();
			}
			// Waypoint updates need an SB_ sensor, a prior touch of sensor 0, and a car that is
			// not backing up.
			if (!other.gameObject.name.Contains("SB_") || !g_b_ZeroWPTouch || g_b_BackFacing)
			{
				return;
			}
			// A lap counts on the sensor after the one that armed the flag. Going past the total
			// ends the race: stage 2, stopped, lap held at the total, max speed 100.
			if (g_bNextRoadSet_CircleUp && g_b_ZeroWPTouch && g_b_HalfWPTouch)
		{
				g_bNextRoadSet_CircleUp = false;
				g_nCircle++;
				if (g_nCircle > g_nRace_TotalCircle)
				{
					g_nRunStage = 2;
					g_bRun = false;
					g_nCircle--;
					g_CarCtrl.maxspeed = 100f;
				}
			}
			g_Race_nLastSetBlock = wp_ID;
			if (g_bPlayerControl)
			{
				CreateTraps.g_n_Player_Rech_Block = wp_ID;
			}
			if (wp_ID < gDat_Battle.lis_WayPoint.Count && wp_ID >= 0)
		{
				g_v3Pos_Curr = gDat_Battle.lis_WayPoint[wp_ID].v3Centre;
			}
			// Next index in the travel direction. Clockwise with 100 waypoints, sensor 99 gives
			// 100, which wraps to 0 and arms the lap flag. Counter-clockwise, reaching 0 by
			// decrement arms it, and going below 0 wraps to the last waypoint.
			if (g_bClockWise)
			{
				wp_ID++;
			}
			else
			{
				wp_ID--;
				if (g_nRunStage == 1 && wp_ID == 0 && g_b_ZeroWPTouch && g_b_HalfWPTouch)
				{
					g_bNextRoadSet_CircleUp = true;
				}
			}
			if (wp_ID < gDat_Battle.lis_WayPoint.Count && wp_ID >= 0)
			{
				g_v3Pos_Next = gDat_Battle.lis_WayPoint[wp_ID].v3Centre;
			}
			else
			{
				if (wp_ID > 0)
				{
					wp_ID = 0;
				}
				else
				{
					wp_ID = gDat_Battle.lis_WayPoint.Count - 1;
				}
				g_v3Pos_Next = gDat_Battle.lis_WayPoint[wp_ID].v3Centre;
				if (g_nRunStage == 1 && g_bClockWise && g_b_ZeroWPTouch && g_b_HalfWPTouch)
				{
					g_bNextRoadSet_CircleUp = true;
				}
			}
			// The next waypoint's P0 becomes the speed the autopilot holds.
			g_fTargetSpeed = gDat_Battle.lis_WayPoint[wp_ID].P0;
			wp_ID_Next = wp_ID;
			int nNextWPID = 0;
			if (g_bClockWise)
			{
				nNextWPID = wp_ID + 1;
			}
			else
			{
				nNextWPID = wp_ID - 1;
			}
			// Wraps the waypoint after next, e.g. 100 becomes 0 and -1 becomes 99 with 100
			// waypoints.
			if (nNextWPID > gDat_Battle.lis_WayPoint.Count - 1)
		{
				nNextWPID -= gDat_Battle.lis_WayPoint.Count;
			}
			if (nNextWPID < 0)
			{
				nNextWPID += gDat_Battle.lis_WayPoint.Count;
			}
			if (nNextWPID < gDat_Battle.lis_WayPoint.Count && nNextWPID >= 0)
			{
				g_v3Pos_Next2 = gDat_Battle.lis_WayPoint[nNextWPID].v3Centre;
			}
			else
			{
				g_v3Pos_Next2 = gDat_Battle.lis_WayPoint[0].v3Centre;
			}
			wp_ID_Next2 = nNextWPID;
			// Flat direction from the reached waypoint to the next one, used by the steering mode
			// thresholds and by Anti_Back_Running.
			g_v3_Target_Dir = g_v3Pos_Next - g_v3Pos_Curr;
			g_v3_Target_Dir.y = 0f;
			// Each sensor passed adds the straight-line length of the leg just driven and keeps
			// the one from the reached waypoint to the next, and the live partial length resets
			// to 0. Total progress is g_Race_fAccDistance plus g_Race_fRunLength.
			if (g_b_Start_Distance_Count)
			{
				Vector3 dis_v3 = g_v3Pos_Next - g_v3Pos_Curr;
				dis_v3.y = 0f;
				g_Race_fRunLength = 0f;
				g_Race_fAccDistance += g_Race_fLegLength;
				g_Race_fLegLength = Vector3.Magnitude(dis_v3);
			}
		}
		private void Rand_LineID()
		{
			// New lateral offset between -2 and 2, replacing the initial 3.
			g_fRaceTrackLineID = UnityEngine.Random.Range(0f, 4f) - 2f;
		}
		/// <summary>
		/// Three seconds of shield; stage 1 makes OnCollisionEnter ignore bullets and missiles.
		/// </summary>
		public void ShieldUp_Enable()
		{
			g_f_ShieldUpTime = 3f;
			g_n_ShieldUPStage = 1;
			g_scp_ShieldUP.GetComponent<Renderer>().enabled = true;
		}
		private void ShieldUp_Update()
		{
			// The timer keeps falling below 0 after expiry, and only the stage check stops the
			// hide from repeating.
			g_f_ShieldUpTime -= Time.deltaTime;
			if (g_f_ShieldUpTime < 0f && g_n_ShieldUPStage == 1)
			{
				g_n_ShieldUPStage = 0;
			 g_scp_ShieldUP.GetComponent<Renderer>().enabled = false;
			}
			// True only while the timer is between 0 and 0.5: the shield toggles visibility every
			// frame just before it ends.
			if (!(g_f_ShieldUpTime <= 0f || !(g_f_ShieldUpTime < 0.5f)))
			{
				g_n_ShieldUP_BlinkCount++;
				if (g_n_ShieldUP_BlinkCount % 2 == 0)
				{
					g_scp_ShieldUP.GetComponent<Renderer>().enabled = false;
			}
			else
			{
					g_scp_ShieldUP.GetComponent<Renderer>().enabled = true;
				}
			}
		}
		/// <summary>
		/// CPU weapon use. It runs for non-player cars in local modes, and for player cars only at
		/// stage 2. Once the counter passes 30, every 31st frame while g_bRun, it tries a random
		/// action.
		/// </summary>
		private void CPU_Run()
		{
			if (g_bPlayerControl && g_nRunStage != 2)
			{
				return;
			}
			if (g_nRunStage == 0)
			{
				return;
			}
			if (!g_bPlayerControl)
			{
				if (g_nGameMode == 15 || g_nGameMode == 20 || g_nGameMode == 25)
			{
					return;
				}
			}
			g_n_CPU_Shot_Count++;
			if (g_n_CPU_Shot_Count <= 30 || !g_bRun)
			{
				return;
			}
			int nWPN = 0;
			if (gDat_Battle.g_s_nSceneID < 16)
			{
				nWPN = UnityEngine.Random.Range(0, 40 * XML_DB.g_lis_Scene.Count - gDat_Battle.g_s_nSceneID * 40);
			}
			else
			{
				nWPN = UnityEngine.Random.Range(0, 40 * XML_DB.g_lis_Scene.Count - gDat_Battle.g_s_nSceneID * 40);
			}
			nWPN = UnityEngine.Random.Range(0, 40);
			// Roll of 0 to 39: 4 of 40 fire a gun, 2 each raise the shield, fire a ground, air or
			// zeus missile, drop a mine or boost, and the other 24 do nothing. Item counts still
			// gate every action inside Car_Touch_Ctrl.
			switch (nWPN)
			{
				case 0:
				case 1:
				case 2:
				case 3:
					Car_Touch_Ctrl(2, 0, 0, 0);
					break;
				case 6:
				case 7:
					Car_Touch_Ctrl(12, 0, 0, 0);
					g_n_HeliAllowCount = 0;
					break;
				case 10:
				case 11:
					Car_Touch_Ctrl(3, 0, 0, 0);
					break;
				case 13:
				case 14:
					Car_Touch_Ctrl(3, 0, 1, 0);
					break;
				case 15:
				case 16:
					Car_Touch_Ctrl(3, 0, 2, 0);
					break;
				case 20:
				case 21:
					Car_Touch_Ctrl(4, 0, 0, 0);
					break;
				case 30:
				case 31:
					Car_Touch_Ctrl(5, 0, 0, 0);
					break;
			}
			g_n_CPU_Shot_Count = 0;
		}
		/// <summary>
		/// In mode 15 remote cars show their driver name 3 units above them. The name is skipped
		/// when off screen or more than 80 degrees from the camera's flat forward.
		/// </summary>
		private void OnGUI()
		{
			if (g_nGameMode != 15 || g_bPlayerControl)
			{
				return;
			}
			Vector3 wpos = Camera.main.WorldToScreenPoint(transform.position + Vector3.up * 3f);
			if (wpos.x < 0f || wpos.x > Screen.width || wpos.y < 0f || wpos.y > Screen.height)
			{
				return;
			}
			Vector3 v3_PlayerDir = transform.position - Camera.main.transform.position;
			v3_PlayerDir.y = 0f;
			Vector3 v3_CamDir = Camera.main.transform.forward;
			v3_CamDir.y = 0f;
			if (Vector3.Angle(v3_CamDir, v3_PlayerDir) <= 80f)
			{
				GUIStyle gUIStyle = new GUIStyle();
				// Font scales with a 720-pixel-high reference: at 1080 it is 30.
				gUIStyle.fontSize = 20 * Screen.height / 720;
				gUIStyle.alignment = TextAnchor.UpperCenter;
				gUIStyle.normal.textColor = Color.white;
				// GUI y grows downward while screen-point y grows upward, hence the flip.
				GUI.Label(new Rect(wpos.x - 200f, Screen.height - wpos.y, 400f, 100f), g_str_DriverName, gUIStyle);
			}
		}
		public bool g_bRun = true;
		public float g_f_CPU_Car_Speed=1f;
		public float g_f_CPU_Car_Speed_T2 = 1f;
		/// <summary>
		/// Distance banked from whole waypoint legs; adding g_Race_fRunLength gives total progress.
		/// </summary>
		public float g_Race_fAccDistance;
		public float g_Race_fRunLength;
		float g_Race_fLegLength;
		public float g_f_Dir_Log=1;
		public int g_nSet_SW_Snd = 1;
		public int g_nSet_SW_Vibra = 1;
		int g_Race_nPos;
		bool g_b_ZeroWPTouch=false;
		bool g_b_HalfWPTouch = false;
		bool g_bNextRoadSet_CircleUp=false;
		public int g_Speed_Reduce_nTime=-1;
		public int g_Speed_Reduce_nCount=-1;
		public float g_fCircleTime;
		public int g_nKinectRunCount;
		public int g_nLife=500;
		public int g_nArmor;
		public int g_nSID;
		public int g_nControl;
		public int g_n_Car_Sel=0;
		public int g_n_Car_StartID=-1;
		public int g_n_CS0_Color;
		public int g_n_CS1_Engine;
		public int g_n_CS2_Turbo;
		public int g_n_CS3_Gear;
		public int g_n_CS4_Wheel;
		public int g_n_CS5_brake;
		public int g_n_CS6_susp;
		/// <summary>
		/// Divisor for steering time-slicing; each car's g_nCurID picks its slot.
		/// </summary>
		public int g_nTotalCar=6;
		int g_n_Non_Accel_Count=100;
		int g_n_Non_Accel_Level=30;
		float g_f_Max_RPM=4000f;
		float g_turbo_f_boost=1f;
		float g_turbo_f_lastingTime=3f;
		int g_turbo_n_coolingTime=3;
		public int g_nWD_L_Launcher;
		public int g_nWD_L_Rocket_G;
		public int g_nWD_L_Rocket_A;
		public int g_nWD_L_Rocket_Z;
		public int g_nWD_L_Gun;
		public int g_nWD_L_Mine;
		LostPolygon.SwiftShadows.SwiftShadow g_SShadow;
		/// <summary>
		/// Armor points lost in mode 2; reaching 0 ends the car's run.
		/// </summary>
		public int g_nArmorDefend;
		public int g_nArmorDefendMax;
		public int g_nCurID;
		public int g_nRunStage=0;
		public int g_n_DirFlag;
		public int g_n_Control_Type;
		public float g_fRT_SteerAngle;
		float g_f_Init_RotY;
		bool g_b_SpeedUp=false;
		int g_n_SpeedUp_Count;
		int g_n_SpeedUpStage;
		int g_n_HeliAllowCount=0;
		int g_n_Runcount=0;
		public float g_f_AutoSlip_DrivingRange;
		int g_n_CPU_Shot_Count;
		float g_f_Local_Speed;
		public bool g_Net_b_PlayerQuit;
		public int g_Net_n_Transform_In;
		public float g_f_Moving_Magnitude;
		float g_fLastAngleY;
		AudioSource[] as_Snd;
		public Component[] spt_shoot_gun;
		public Quaternion g_Net_Qua_Rot=Quaternion.identity;
		public Vector3 g_Net_v3_Rot=Vector3.zero;
		public Vector3 g_Net_v3_Pos=Vector3.zero;
		public Quaternion g_NetB_Qua_Rot = Quaternion.identity;
		public Vector3 g_NetB_v3_Pos = Vector3.zero;
		public int g_PlayerControlType=0;
		public int g_nTouchDown;
		public int g_nTurnDir;
		public int g_n_Hit_Brake_Count;
		Vector3 g_v3Pos_Curr;
		int g_n_TurnCount;
		public int g_GunShotSide;
		public Vector3 g_Net_v3_Target_Pos;
		public Vector3 g_Net_v3_Target_Pos_delta;
		public Quaternion g_Net_qua_Target_Rot = Quaternion.identity;
		public Vector3 g_v3_Moving_delta;
		public float g_f_Time2ShowArmorText;
		Vector3 positionTarget = Vector3.zero;
		Quaternion mainRot = Quaternion.identity;
		public float DampingTarget=10f;
		public float RotationSpeed=1f;
		/// <summary>
		/// At 999 the autopilot holds full throttle until the first sensor sets a waypoint speed.
		/// </summary>
		float g_fTargetSpeed=999;
		public bool g_bClockWise=true;
		float g_last_speed;
		public int g_nTimeCountDown=-1;
		public int g_nScore;
		/// <summary>
		/// Sideways offset from the spline centre line; Rand_LineID replaces it after hits.
		/// </summary>
		public float g_fRaceTrackLineID=3.0f;
		public float g_f_LerpRate=1;
		/// <summary>
		/// Item counts are ObscuredInt from the anti-cheat library and are cast to int for
		/// comparisons.
		/// </summary>
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt g_nItem_Speed=(CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)0;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt g_nItem_Gun=(CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)0 ;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt g_nItem_Missile=(CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)0;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt g_nItem_Mine=(CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)0;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt g_nItem_Gun_S=(CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)0;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt g_nItem_Missile_AIR=(CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)0 ;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt g_nItem_Missile_ZEUS=(CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)0;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt g_nItem_Shield=(CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)0;
		public float g_f_road_speed_factor=1;

		public int g_nGameMode=1;
		public int g_nAntiSODir=1;
		float g_fFovTarget = 70f;
		public string g_str_ParticipantId=string.Empty;
		public int g_n_GGS_id=-1;
		Vector3 g_v3_Play_CurAngles=Vector3.zero;
		float g_f_JetEffectSize=0.5f;		
		bool g_b_InitG=true;

	/// <summary>
	/// Wrap mode and iteration count passed to the spline lookups in steering and RePos.
	/// </summary>
	public UnityEngine.WrapMode wMode=UnityEngine.WrapMode.Clamp ;
	public int iterations=1;
	public float diff = 0.5f;
	int g_nNetSendCount;

	public Vector3 g_v3_Multi_Target_Pos = Vector3.zero;
	public Vector3 g_v3LastPos;
	public string g_str_DriverName = string.Empty;
    float g_fLastPosY;

     
	/// <summary>
	/// Flat direction from the last reached waypoint to the next; the reference for facing-back
	/// checks.
	/// </summary>
	private Vector3 g_v3_Target_Dir = Vector3.zero;
	int g_n_StickSideWallCount;
	/// <summary>
	/// Seconds spent facing 100 degrees or more away from the track direction.
	/// </summary>
	float g_f_FacingBackTime;
	/// <summary>
	/// Set while NPC_Running backs up; it also blocks waypoint updates in OnTriggerEnter.
	/// </summary>
	bool g_b_BackFacing;
	/// <summary>
	/// Seconds spent under 10 speed units; more than 10 triggers a reposition.
	/// </summary>
	float g_f_LowSpeedTimeCount;
	float g_f_FaceToTargetAngle;
	int g_n_HitTreeCount;
	bool g_b_NeedMovingBack;
	/// <summary>
	/// Side of the last SIDE_OUT hit: 0 none, 1 front, 2 rear.
	/// </summary>
	int g_n_HitSide;
	int g_n_HitSideCount;
	public bool g_bReqUIUpdate;
	bool g_bBrake=false;
	Vector3 g_v3_Forward;
	public int g_nWeaponOrient;
}
