/*
 * Runs one race car, driven by the player or by the computer, through a single component. Each
 * frame Update goes through a fixed order: network gating, steering towards a point on the "WP1"
 * spline, the boost timer, a wrong-way check, random weapon use, boost lights and the shield
 * timer, and then recovery of stuck or fallen cars. Triggers named "SB_<id>" move a chain of
 * waypoint centres forward (current, next and the one after), set the target speed, and count laps
 * and distance, while collisions apply hit reactions and, in mode 2, armor loss. Car_Touch_Ctrl
 * spends item counts to fire guns, missiles and mines and to use boost or shield, and CPU_Run
 * calls it for computer cars. Update_Inside_Property reads the g_n_CS* and g_nWD_L_* fields, so
 * they must be set before it is called, and LateUpdate sends the player car's state in modes 15,
 * 20 and 25.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using SplineUtilities;
using LostPolygon.SwiftShadows;

public partial class RCKit2 : MonoBehaviour
{

    private float g_fLerpRate = 0f;

    /// <summary>
    /// Spawned at the first contact point, turned so that its up axis follows the contact normal,
    /// when the car hits an object whose name contains "Car" or a "SIDE_OUT" wall.
    /// </summary>
    public GameObject Effect_Spark;

    /// <summary>
    /// Spawned at the car when a missile hits while the shield is down. Its followObj component is
    /// pointed at this car so the smoke travels with it.
    /// </summary>
    public GameObject Effect_Smoke_Small;

    public GameObject Effect_Smoke_Big;

    public GameObject Effect_Final_Explo;

    private GameObject Effect_Smoke_Big_instance;

    private AudioSource SndEffect_Crash;

    public string g_str_Armor = "Armor: ";

    /// <summary>
    /// Gun scripts for side 0 and side 1. Update_Inside_Property takes each from the child
    /// Shoot_Gun whose model id equals g_nWD_L_Gun, and Car_Touch_Ctrl fires them in turn.
    /// </summary>
    public Shoot_Gun g_Script_Now_Gun0;

    public Shoot_Gun g_Script_Now_Gun1;

    /// <summary>
    /// Chosen by Update_Inside_Property as the child Shoot_Missile whose model id equals
    /// g_nWD_L_Launcher. Net_SendInfo reads its g_n_WeaponOritent on every send, so in the
    /// networked modes it must be set before the first LateUpdate.
    /// </summary>
    public Shoot_Missile g_Script_Now_Missile;

    public Shoot_Mine g_Script_Now_Mine;

    /// <summary>
    /// Debug text that NPC_Running rebuilds on each of its runs from the front cube count, the
    /// tree-hit counter and the tree flag.
    /// </summary>
    public string g_str_Msg = string.Empty;

    /// <summary>
    /// Last value taken from FrontCube.g_n_FrontBlockCount. Together with g_n_FrontBlockSameCount
    /// it detects a block count that stops changing; after more than 20 unchanged AI runs (10 in
    /// NPC_Running) both fields and the cube's counter are set back to zero.
    /// </summary>
    private int g_n_FrontBlockCountHere = 0;

    private int g_n_FrontBlockSameCount = 0;

    /// <summary>
    /// One-shot request read by Add_Down_Force, which clears it on every call, so setting it pushes
    /// the car down for a single frame.
    /// </summary>
    private bool g_b_AddDownForce = false;

    public int nLine;

    public bool g_bPlayerControl;

    private int g_n_Repos_Low_Speed_Count;

    private int g_nFlipCount = 0;

    /// <summary>
    /// Centre of the waypoint the car should reach next. RePos(true) turns the car to face it, and
    /// NPC_Running aims from it while the car is flagged as facing backwards.
    /// </summary>
    private Vector3 g_v3Pos_Next = Vector3.zero;

    /// <summary>
    /// Centre of the waypoint after g_v3Pos_Next, with its index wrapped round the waypoint list.
    /// </summary>
    private Vector3 g_v3Pos_Next2 = Vector3.zero;

    /// <summary>
    /// Centre of the last waypoint counted as progress. RePos(true) puts the car back here, and
    /// g_Race_fRunLength is measured from it.
    /// </summary>
    private Vector3 g_v3Pos_Curr;

    /// <summary>
    /// Id of the last "SB_" trigger counted as progress. For the player car the same id is copied
    /// to CreateTraps.g_n_Player_Rech_Block.
    /// </summary>
    public int g_Race_nLastSetBlock = -1;

    /// <summary>
    /// Lap number, starting at 1. OnTriggerEnter raises it when a lap completes; if it would pass
    /// g_nRace_TotalCircle it is put back by one and the race stops.
    /// </summary>
    public int g_nCircle = 1;

    private int g_n_TurnCount = 0;

    private int g_Net_n_SendCount = 1;

    public float g_f_Time2ShowArmorText = 0f;

    public int g_nRace_TotalCircle = 3;

    private float g_last_speed;

    public float g_Race_fAccDistance;

    /// <summary>
    /// Horizontal straight-line distance from g_v3Pos_Curr to the car. Update rewrites it every
    /// frame once distance counting has started, and each counted waypoint sets it back to zero.
    /// </summary>
    public float g_Race_fRunLength;

    private float g_Race_fLegLength;

    private int g_Race_nPos;

    /// <summary>
    /// Set the first time the trigger SB_0 is hit, which also starts distance counting. Until it is
    /// set, no "SB_" trigger counts as progress.
    /// </summary>
    private bool g_b_ZeroWPTouch;

    /// <summary>
    /// Set the first time the trigger SB_68 is hit. A lap is counted only when this flag and
    /// g_b_ZeroWPTouch are both set, so the start line alone does not complete a lap.
    /// </summary>
    private bool g_b_HalfWPTouch;

    /// <summary>
    /// Armed in OnTriggerEnter when the next waypoint id wraps past the last index (clockwise) or
    /// reaches 0 (counter-clockwise). The next counted "SB_" trigger adds the lap and clears the
    /// flag.
    /// </summary>
    private bool g_bNextRoadSet_CircleUp;

    public int g_Speed_Reduce_nTime = 0;

    public int g_Speed_Reduce_nCount = 0;

    /// <summary>
    /// True until the first Update that runs while time is not stopped. That Update sets the first
    /// target direction, stores the start position and loads the helicopter prefab.
    /// </summary>
    private bool g_b_InitG = true;

    public float g_fCircleTime = 0f;

    public string g_str_ParticipantId = string.Empty;

    public int g_n_GGS_id = -1;

    /// <summary>
    /// Cleared when the last lap ends or, in mode 2, when g_nArmorDefend reaches 0. While it is
    /// false, race time stops growing and CPU_Run fires nothing.
    /// </summary>
    public bool g_bRun = true;

    public int g_nKinectRunCount = 0;

    public int g_n_Car_Sel;

    public int g_n_CS0_Color;

    public int g_n_CS1_Engine;

    public int g_n_CS2_Turbo;

    public int g_n_CS3_Gear;

    public int g_n_CS4_Wheel;

    public int g_n_CS5_brake;

    public int g_n_CS6_susp;

    public int g_nWD_L_Launcher;

    public int g_nWD_L_Rocket_G = 0;

    public int g_nWD_L_Rocket_A;

    public int g_nWD_L_Rocket_Z;

    public int g_nWD_L_Gun;

    public int g_nWD_L_Mine;

    private SwiftShadow g_SShadow;

    /// <summary>
    /// Armor points in mode 2. Trees, pillars, "SIDE_OUT" walls and traps each remove 100 -
    /// g_nArmor * 10, so g_nArmor 3 costs 70 per hit; missiles remove their power minus this value.
    /// The value is also subtracted from missile and mine power before that power becomes lift
    /// force.
    /// </summary>
    public int g_nArmorDefend;

    public int g_nArmorDefendMax;

    /// <summary>
    /// Set through RunStart. At 0 the AI and CPU weapon methods return at once. At 1 the lap and
    /// race timers and the low-speed recovery run. At 2 the AI also drives the player car.
    /// </summary>
    public int g_nRunStage;

    public int g_n_DirFlag;

    public float g_f_CPU_Car_Speed = 1f;

    /// <summary>
    /// Multiplies each waypoint's P0 target speed for computer cars; the player car uses P0
    /// unchanged.
    /// </summary>
    public float g_f_CPU_Car_Speed_T2 = 1f;

    public float g_fRT_SteerAngle;

    public float g_f_Dir_Log = 1f;

    public int g_nSet_SW_Snd = 1;

    public int g_nSet_SW_Vibra = 1;

    private int g_n_HeliAllowCount;

    /// <summary>
    /// Sideways offset, along the spline's right direction, of the point the AI aims at.
    /// Rand_LineID sets it anywhere from -2 to 2 after hits, which moves cars across the road.
    /// </summary>
    public float g_fRaceTrackLineID = 3f;

    public float g_f_LerpRate = 1f;

    private int g_n_PrevReachID = -1;

    private int g_n_Runcount;

    private Vector3 g_v3_Play_CurAngles = Vector3.zero;

    /// <summary>
    /// Item counts that Car_Touch_Ctrl spends one per use. A request made while the matching count
    /// is zero does nothing.
    /// </summary>
    public ObscuredInt g_nItem_Speed = 0;

    public ObscuredInt g_nItem_Gun = 0;

    public ObscuredInt g_nItem_Missile = 0;

    public ObscuredInt g_nItem_Mine = 0;

    public ObscuredInt g_nItem_Gun_S = 0;

    public ObscuredInt g_nItem_Missile_AIR = 0;

    public ObscuredInt g_nItem_Missile_ZEUS = 0;

    public ObscuredInt g_nItem_Shield = 0;

    public float g_f_road_speed_factor = 1f;

    /// <summary>
    /// Mode number checked throughout this class. In 15, 20 and 25 car state and shots go through
    /// NetCoreWork; mode 2 enables armor loss; in mode 10 a hit computer car jumps to g_Net_v3_Pos;
    /// mode 15 draws driver names.
    /// </summary>
    public int g_nGameMode = 1;

    public int g_nLife = 500;

    public float g_f_MaxSpeed = 180f;

    /// <summary>
    /// Sign applied to g_fRaceTrackLineID, so a value of -1 moves the lane offset to the other side
    /// of the spline.
    /// </summary>
    public int g_nAntiSODir = 1;

    /// <summary>
    /// Works with g_nCurID to share out AI updates. A car not in auto run steers only on calls
    /// where its run counter modulo this value equals g_nCurID, so with 6 cars each one steers once
    /// in every 6 frames, and an id of 6 or more does not match at all.
    /// </summary>
    public int g_nTotalCar = 6;

    public float g_f_AutoSlip_DrivingRange;

    private float g_fLastAngleY = 0f;

    public Component[] spt_shoot_gun;

    public int g_PlayerControlType = 0;

    public int g_nTouchDown = 0;

    public int g_nTurnDir = 0;

    /// <summary>
    /// Set on hits: to the bullet's g_nDestoryPower, to 3 for a mine and to 10 for traps.
    /// </summary>
    public int g_n_Hit_Brake_Count;

    /// <summary>
    /// Side, 0 or 1, of the gun that fires next; each gun shot flips it.
    /// </summary>
    public int g_GunShotSide = 0;

    public float g_faccRaceTime;

    /// <summary>
    /// Both are set on hits: the count goes back to 0, and the level becomes 10 for bullets and
    /// traps, 60 for missiles and 120 for mines.
    /// </summary>
    private int g_n_Non_Accel_Count = 100;

    private int g_n_Non_Accel_Level = 30;

    private float g_f_Max_RPM = 4000f;

    /// <summary>
    /// Boost multiplier taken from the turbo record as (value + 100) / 100, so a value of 20 gives
    /// 1.2. At the default of 1, a boost sets boostInput to 1, which Car_Touch_Ctrl and
    /// SpeedUpLight both read as not boosting.
    /// </summary>
    private float g_turbo_f_boost = 1f;

    private float g_turbo_f_lastingTime = 3f;

    private int g_turbo_n_coolingTime = 3;

    private bool g_b_Req_FinalExplo;

    private GameObject gobj_DatBattle;

    private gDat_Battle scp_DatBattle;

    private int g_nChangeLineCount;

    private bool g_b_HitTree = false;

    private float g_fSteerWheel;

    public bool g_b_PlayerAutoRun;

    public Quaternion g_Net_Qua_Rot = Quaternion.identity;

    public Vector3 g_Net_v3_Rot = Vector3.zero;

    public Vector3 g_Net_v3_Pos = Vector3.zero;

    public Quaternion g_NetB_Qua_Rot = Quaternion.identity;

    public Vector3 g_NetB_v3_Pos = Vector3.zero;

    public Vector3 g_Net_v3_Target_Pos = Vector3.zero;

    public Vector3 g_Net_v3_Target_Pos_delta = Vector3.zero;

    public Quaternion g_Net_qua_Target_Rot = Quaternion.identity;

    public Vector3 g_v3_Moving_delta = Vector3.zero;

    private Vector3 positionTarget = Vector3.zero;

    private Quaternion mainRot = Quaternion.identity;

    public float DampingTarget = 10.0f;

    public float RotationSpeed = 1.0f;

    private GameObject gobj_Heli_0;

    public int g_nSID = 0;

    /// <summary>
    /// Target speed, in velocity magnitude times 3. Waypoint triggers replace it; until the first
    /// one arrives, the value 999 keeps the AI on full throttle.
    /// </summary>
    private float g_fTargetSpeed = 999f;

    /// <summary>
    /// When true, waypoint ids rise as the car advances; when false, they fall. It also decides
    /// which neighbour of waypoint 0 sets the first direction.
    /// </summary>
    public bool g_bClockWise = true;

    public int g_nArmor;

    public int g_nControl;

    public int g_nTimeCountDown = -1;

    /// <summary>
    /// Side of the last wall hit: 0 for none, 1 for a "SIDE_OUT" contact in front of the car's
    /// middle, 2 for one behind it. NPC_Running_T2 clears it whenever it is not reversing, and uses
    /// 2 to drive forward out of a reverse.
    /// </summary>
    private int g_n_HitSide = 0;

    private int g_n_HitSideCount = 0;

    public bool g_bReqUIUpdate = false;

    public Vector3 g_v3LastPos;

    public int g_nScore;

    public int g_nWeaponOrient = 0;

    private float g_fLastPosY;

    private int g_n_StickSideWallCount = 0;

    private bool g_bBrake;

    /// <summary>
    /// Added to a base of 45 degrees for the player camera's field of view. While boosting it rises
    /// by 0.2 per frame up to 45, and afterwards it falls back to 0.
    /// </summary>
    private float g_fFovTarget;

    private float g_f_JetEffectSize = 0.5f;

    private Vector3 g_v3_Forward;

    public int g_n_Car_StartID = 0;

    public int g_nCurID;

    public int g_n_Control_Type = 0;

    /// <summary>
    /// Spline lookup settings. iterations goes to GetClosestPointParam, offset is added to the
    /// closest parameter so the aim point sits ahead of the car, and the sum is wrapped into 0 to 1
    /// with wMode.
    /// </summary>
    public WrapMode wMode = WrapMode.Once;

    public int iterations = 1;

    public float offset;

    private float g_f_Init_RotY = 0f;

    private bool g_b_SpeedUp = false;

    /// <summary>
    /// Lights flashed while boostInput is above 1; each one is set to intensity 8.
    /// </summary>
    public Light[] RedLightsSpeedUp;

    private int g_n_SpeedUp_Count = 0;

    private int g_n_SpeedUpStage;

    private int g_n_CPU_Shot_Count;

    private float g_f_Local_Speed = 0f;

    public bool g_Net_b_PlayerQuit = false;

    public int g_Net_n_Transform_In;

    public float g_f_Moving_Magnitude;

    public float diff = 0.5f;

    private Vector3 g_v3_Target_Dir = Vector3.zero;

    public string g_str_DriverName = string.Empty;

    private AudioSource[] as_Snd;

    private float roll;

    private float pitch;

    private float yaw;

    /// <summary>
    /// Seconds spent facing 100 degrees or more away from g_v3_Target_Dir. It is reset when the
    /// angle drops below 60 degrees and whenever the car is repositioned.
    /// </summary>
    private float g_f_FacingBackTime = 0f;

    /// <summary>
    /// NPC_Running's backwards flag, which works with hysteresis: it is set at 100 degrees or more
    /// from the target direction, cleared below 90, and left unchanged in between.
    /// </summary>
    private bool g_b_BackFacing = false;

    /// <summary>
    /// Seconds spent below 5 speed units (velocity times 2.7). After 5 seconds Update repositions
    /// the car.
    /// </summary>
    public float g_f_LowSpeedTimeCount = 0f;

    private bool g_b_InitRotSet;

    private float g_f_FaceToTargetAngle = 0f;

    /// <summary>
    /// Set by Update_Inside_Property from the launcher's weapon record. While false, AIR and ZEUS
    /// missiles are not fired even when their counts are above zero.
    /// </summary>
    private bool g_b_Missile_Air_Allow = false;

    private bool g_b_Missile_Zeus_Allow = false;

    public Vector3 g_v3_Multi_Target_Pos = Vector3.zero;

    private int g_n_Count2FinalExplo = 0;

    private float g_f_Time2FinalExplo;

    private bool g_b_Start_Distance_Count = false;

    private bool g_b_Req_StopCount_Distance = false;

    private bool g_b_HitByOtherJet = false;

    public float g_f_BoostTime = 0f;

    /// <summary>
    /// AI runs spent backing away from a tree. After 20 of them the tree and block state is
    /// cleared.
    /// </summary>
    private int g_n_HitTreeCount = 0;

    public VehicleControl g_CarCtrl;

    private FrontCube g_scp_FrontCube;

    private ShieldUp g_scp_ShieldUP;

    private Spline spline;

    private bool g_b_NeedMovingBack = false;

    /// <summary>
    /// Shield timer in seconds, stage (1 while the shield is up) and a frame counter used to blink
    /// the shield in its last half second. At stage 1, bullet and missile hits have no effect.
    /// </summary>
    private float g_f_ShieldUpTime = 0f;

    private int g_n_ShieldUPStage = 0;

    private int g_n_ShieldUP_BlinkCount = 0;

    /// <summary>
    /// Raised and then reset on every send, so Net_SendInfo sends on each LateUpdate.
    /// </summary>
    private int g_nNetSendCount = 0;

    /// <summary>
    /// Links the vehicle controller, the race spline and the shield and front-cube children. If
    /// several splines have "WP1" in their name, or several ShieldUp or FrontCube children exist,
    /// the last one found is kept. The AI and RePos need both the spline and g_scp_FrontCube.
    /// </summary>
    private void Start()
    {
        if (!g_CarCtrl)
        {
            g_CarCtrl = GetComponent<VehicleControl>();
        }
        Spline[] spl = FindObjectsOfType(typeof(Spline)) as Spline[];
        foreach (Spline splLoop in spl)
        {
            if (splLoop.name.Contains("WP1"))
            {
                spline = splLoop;
            }
        }
        // The shield starts hidden; ShieldUp_Enable shows it.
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

    /// <summary>
    /// AI driver called from Update. It sets steer and accel on VehicleControl, choosing one of
    /// three run modes from how far the car is turned from g_v3_Target_Dir and how blocked the
    /// front cube is.
    /// </summary>
    private void NPC_Running_T2()
    {
        // A player car is driven here only at run stage 2 or in auto run. Computer cars in modes
        // 15, 20 and 25 are skipped; Update_Inside_Property also makes them kinematic.
        if (g_bPlayerControl && g_nRunStage != 2 && !g_b_PlayerAutoRun)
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
        g_n_Runcount++;
        // In auto run the car steers every frame; otherwise it steers only on its own share of
        // frames, as set by g_nTotalCar and g_nCurID.
        if (g_b_PlayerAutoRun)
        {
        }
        else
        {
            if (g_n_Runcount % g_nTotalCar != g_nCurID)
            {
                return;
            }
        }
        // Forward and right are flattened so that the angles compare headings on the ground only.
        Vector3 v3_CarFWD = transform.forward;
        v3_CarFWD.y = 0f;
        Vector3 v3_CarRIG = transform.right;
        v3_CarRIG.y = 0f;
        float angle = Vector3.Angle(v3_CarFWD, g_v3_Target_Dir);
        float angle2 = Vector3.Angle(v3_CarRIG, g_v3_Target_Dir);
        int nRunMode = 0;
        Vector3 next_pos = Vector3.zero;
        // The look-ahead grows with speed: 10 plus half the velocity, so at 20 m/s the spline
        // lookup starts 20 units ahead of the car.
        next_pos = transform.position + transform.forward * (10f + GetComponent<Rigidbody>().velocity.magnitude / 2f);
        float curSpeed = GetComponent<Rigidbody>().velocity.magnitude * 3f;
        // Mode 0 follows the spline. Mode 1, above 80 degrees off, steers straight for
        // g_v3_Target_Dir. Mode 2, at 90 degrees or more or with more than 50 front blocks,
        // reverses.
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
            {
                nRunMode = 2;
            }
        }
        // A changed block count is recorded. If it then stays the same and non-zero for more than
        // 20 runs, the cube counter is cleared, so a count that stops changing cannot hold the car
        // in mode 2.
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
            Quaternion target_Rot;
            // The closest spline parameter plus offset is wrapped into 0 to 1, so on a closed
            // track the aim point can pass the end and carry on from the start.
            float p = SplineUtils.WrapValue(spline.GetClosestPointParam(next_pos, iterations) + offset, 0, 1, wMode);
            target_Pos = spline.GetPositionOnSpline(p);
            target_Rot = spline.GetOrientationOnSpline(p);
            // The up term is multiplied by zero, so only the sideways lane offset moves the aim
            // point.
            target_Pos = target_Pos + target_Rot * Vector3.up * 0f + target_Rot * Vector3.right * g_fRaceTrackLineID * g_nAntiSODir;
            Vector3 targetDir = Vector3.Normalize(target_Pos - transform.position);
            targetDir.y = 0;
            Vector3 myFwd = transform.forward;
            myFwd.y = 0;
            Vector3 myRig = transform.right;
            myRig.y = 0;
            float angle_Fwd = Vector3.Angle(myFwd, targetDir);
            float angle_Rig = Vector3.Angle(myRig, targetDir);
            ang = angle_Fwd;
            ang2 = angle_Rig;
        }
        // Steer is the angle divided by 30, with its sign from the side the target is on. A target
        // 15 degrees to the right gives 0.5; a target more than 90 degrees from the right vector
        // is on the left and gives a negative value.
        if (nRunMode < 2)
        {
            g_n_HitSide = 0;
            if (ang2 > 90)
            {
                g_CarCtrl.gC_f_steer = -ang / 30f;
            }
            else
            {
                g_CarCtrl.gC_f_steer = ang / 30f;
            }
            // Throttle holds a band around g_fTargetSpeed. With a target of 100, above 105 brakes
            // at -1, 100 to 105 coasts at 0, below 95 gives full throttle, and 95 to 100 keeps the
            // previous value.
            float spd = GetComponent<Rigidbody>().velocity.magnitude * 3f;
            if (spd > g_fTargetSpeed)
            {
                g_CarCtrl.gC_f_accel = 0f;
            }
            if (spd > g_fTargetSpeed + 5f)
            {
                g_CarCtrl.gC_f_accel = -1f;
            }
            if (spd < g_fTargetSpeed - 5f)
            {
                g_CarCtrl.gC_f_accel = 1f;
            }
        }
        else
        {
            // Reversing steers half lock away from the target side. After a wall hit behind the
            // car (g_n_HitSide 2) it drives forward with the opposite steer instead.
            if (g_n_HitSide < 2)
            {
                if (ang2 <= 90)
                {
                    g_CarCtrl.gC_f_steer = -0.5f;
                }
                else
                {
                    g_CarCtrl.gC_f_steer = 0.5f;
                }
                g_CarCtrl.gC_f_accel = -1f;
            }
            else
            {
                if (g_n_HitSide == 2)
                {
                    if (ang2 <= 90)
                    {
                        g_CarCtrl.gC_f_steer = 0.5f;
                    }
                    else
                    {
                        g_CarCtrl.gC_f_steer = -0.5f;
                    }
                    g_CarCtrl.gC_f_accel = 1f;
                }
            }
        }
    }

    /// <summary>
    /// Second AI driver that always aims at the spline. It looks a fixed 88 units ahead when facing
    /// the right way, looks from g_v3Pos_Next when flagged as backwards, and backs away after tree
    /// hits.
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
        g_n_Runcount++;
        if (!g_b_PlayerAutoRun && (g_n_Runcount % g_nTotalCar != g_nCurID))
        {
            return;
        }
        Vector3 v3_CarFWD = transform.forward;
        v3_CarFWD.y = 0f;
        float angle = Vector3.Angle(v3_CarFWD, g_v3_Target_Dir);
        g_str_Msg = "front cube  " + g_scp_FrontCube.g_n_FrontBlockCount + "  "
            + g_n_HitTreeCount + "  " + g_b_HitTree;
        Vector3 next_pos = Vector3.zero;
        next_pos = transform.position + transform.forward * 88f;
        float curSpeed = GetComponent<Rigidbody>().velocity.magnitude * 3f;
        if (angle < 90f)
        {
            g_b_BackFacing = false;
        }
        if (angle >= 100f)
        {
            g_b_BackFacing = true;
        }
        // Stuck detection as in NPC_Running_T2, but the cube counter is cleared after more than 10
        // unchanged runs.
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
        // A tree hit together with more than 50 front blocks, more than last recorded, sets the
        // backwards flag. The flag clears again once the cube reports no blocks while the tree
        // state is still set.
        if (g_scp_FrontCube.g_n_FrontBlockCount > 50 && g_scp_FrontCube.g_n_FrontBlockCount > g_n_FrontBlockCountHere)
        {
            if ((g_b_HitTree))
            {
                g_n_FrontBlockCountHere = g_scp_FrontCube.g_n_FrontBlockCount;
                g_b_BackFacing = true;
            }
        }
        if ((g_scp_FrontCube.g_n_FrontBlockCount == 0 && g_b_BackFacing))
        {
            if (g_b_HitTree)
            {
                g_b_BackFacing = false;
            }
        }
        // While backwards, the lookup starts from the next waypoint centre, so the aim point lies
        // ahead on the route and not in front of the turned car.
        if ((g_b_BackFacing))
        {
            next_pos = g_v3Pos_Next;
        }
        else
        {
            next_pos = transform.position + transform.forward * 88f;
        }
        Vector3 target_Pos = Vector3.zero;
        Quaternion target_Rot;
        float p = SplineUtils.WrapValue(spline.GetClosestPointParam(next_pos, iterations) + offset, 0, 1, wMode);
        target_Pos = spline.GetPositionOnSpline(p);
        target_Rot = spline.GetOrientationOnSpline(p);
        target_Pos = target_Pos + target_Rot * Vector3.up * 0f + target_Rot * Vector3.right * g_fRaceTrackLineID * g_nAntiSODir;
        Vector3 targetDir = Vector3.Normalize(target_Pos - transform.position);
        targetDir.y = 0;
        Vector3 myFwd = transform.forward;
        myFwd.y = 0;
        Vector3 myRig = transform.right;
        myRig.y = 0;
        float angle_Fwd = Vector3.Angle(myFwd, targetDir);
        float angle_Rig = Vector3.Angle(myRig, targetDir);
        float lfBrake = 1f;
        float steer = 0f;
        float ang = angle_Fwd;
        g_f_FaceToTargetAngle = angle_Fwd;
        // Facing forwards, steering and throttle use the same angle and speed band as
        // NPC_Running_T2.
        if (!g_b_BackFacing)
        {
            if (angle_Rig > 90)
            {
                g_CarCtrl.gC_f_steer = -ang / 30f;
            }
            else
            {
                g_CarCtrl.gC_f_steer = ang / 30f;
            }
            float spd = GetComponent<Rigidbody>().velocity.magnitude * 3f;
            if (spd > g_fTargetSpeed)
            {
                g_CarCtrl.gC_f_accel = 0f;
            }
            if (spd > g_fTargetSpeed + 5f)
            {
                g_CarCtrl.gC_f_accel = -1f;
            }
            if (spd < g_fTargetSpeed - 5f)
            {
                g_CarCtrl.gC_f_accel = 1f;
            }
            // During the race, a tree hit with more than 10 front blocks makes the car reverse
            // with normal steering for 20 runs. After that the tree and block state is cleared.
            if (g_nRunStage == 1 && g_b_HitTree && g_scp_FrontCube.g_n_FrontBlockCount > 10)
            {
                g_n_HitTreeCount++;
                float spdt = GetComponent<Rigidbody>().velocity.magnitude * 3f;
                if (g_n_HitTreeCount < 20)
                {
                    g_CarCtrl.gC_f_accel = -1f;
                    if (angle_Rig > 90f)
                    {
                        g_CarCtrl.gC_f_steer = -ang / 30f;
                    }
                    else
                    {
                        g_CarCtrl.gC_f_steer = ang / 30f;
                    }
                }
                else
                {
                    g_n_HitTreeCount = 0;
                    g_n_FrontBlockCountHere = 0;
                    g_scp_FrontCube.g_n_FrontBlockCount = 0;
                    g_b_HitTree = false;
                    Debug.Log("hit tree close");
                }
            }
        }
        else
        {
            // When backwards, the car steers a third of full lock away from the target side and
            // reverses.
            if (angle_Rig <= 90)
            {
                g_CarCtrl.gC_f_steer = -1f / 3f;
            }
            else
            {
                g_CarCtrl.gC_f_steer = 1f / 3f;
            }
            g_CarCtrl.gC_f_accel = -1f;
        }
    }

    /// <summary>
    /// Puts a stuck or fallen car back on the track. It first places the car 1 unit above the
    /// spline point at the closest parameter plus offset and removes its spin. With bReqFace2Next
    /// it moves the car instead to 1 unit above g_v3Pos_Curr, turns it to face g_v3Pos_Next and
    /// drops the tree and block state. The two timers that lead here are reset so the move does not
    /// repeat on the next frame.
    /// </summary>
    private void RePos(bool bReqFace2Next)
    {
        Vector3 v3_Pos_Curr = transform.position;
        Vector3 target_Pos = Vector3.zero;
        Quaternion target_Rot;
        float p = SplineUtils.WrapValue(spline.GetClosestPointParam(v3_Pos_Curr, iterations) + offset, 0, 1, wMode);
        target_Pos = spline.GetPositionOnSpline(p);
        transform.position = target_Pos + new Vector3(0, 1f, 0);
        GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
        if (bReqFace2Next)
        {
            transform.position = g_v3Pos_Curr + new Vector3(0, 1f, 0);
            transform.LookAt(g_v3Pos_Next);
            g_b_HitTree = false;
            g_n_HitTreeCount = 0;
            g_n_FrontBlockCountHere = 0;
            g_scp_FrontCube.g_n_FrontBlockCount = 0;
        }
        g_f_FacingBackTime = 0f;
        g_f_LowSpeedTimeCount = 0f;
    }

    private void Update()
    {
        // With time stopped nothing below runs, so the timers and the AI pause with it.
        if (Time.timeScale == 0f)
        {
            return;
        }
        // First-frame setup needs gDat_Battle.lis_WayPoint to be filled already, because
        // Set_Init_Target_Dir reads it.
        if (g_b_InitG)
        {
            g_b_InitG = false;
            Set_Init_Target_Dir();
            g_v3Pos_Curr = transform.position;
            gobj_Heli_0 = Resources.Load("PreFabWeap/Heli_0", typeof(GameObject)) as GameObject;
        }
        // The AI, boost, wrong-way, weapon, light and shield steps run before the recovery checks
        // below, so a reposition happens after this frame's controls are set.
        MultiP_Running();
        NPC_Running_T2();
        mv_Speed_Up_Running();
        Anti_Back_Running();
        CPU_Run();
        SpeedUpLight();
        ShieldUp_Update();

        // While racing, or while a tree hit is active, a car below 5 speed units for 5 seconds is
        // put back. It faces the next waypoint if it is pitched more than 30 degrees or stuck on a
        // tree, and is otherwise placed on the spline. DeltaAngle maps a pitch of 340 to -20, so
        // that pitch does not count as tilted.
        if (g_nRunStage == 1 || g_b_HitTree)
        {
            float new_Local_Speed = GetComponent<Rigidbody>().velocity.magnitude * 2.70f;
            if (new_Local_Speed < 5)
            {
                g_f_LowSpeedTimeCount += Time.deltaTime;
                if (g_f_LowSpeedTimeCount > 5)
                {
                    g_f_LowSpeedTimeCount = 0f;
                    if (Mathf.Abs(Mathf.DeltaAngle(0f, transform.eulerAngles.x)) > 30f)
                    {
                        RePos(true);
                    }
                    else
                    {
                        if (!g_b_HitTree)
                        {
                            RePos(false);
                        }
                        else
                        {
                            RePos(true);
                        }

                    }
                }
            }
            else
            {
                g_f_LowSpeedTimeCount = 0;
            }
            // Above 80 speed units, any active tree state is dropped.
            if (((new_Local_Speed > 80)))
            {
                if (g_b_HitTree)
                {
                    g_b_HitTree = false;
                    g_n_HitTreeCount = 0;
                    g_n_FrontBlockCountHere = 0;
                    g_scp_FrontCube.g_n_FrontBlockCount = 0;
                    Debug.Log("hit tree release");
                }
            }
        }
        if (g_nRunStage == 1)
        {
            g_fCircleTime += Time.deltaTime;
        }
        // The distance covered on the current leg is recomputed every frame until stopping is
        // requested.
        if (g_b_Start_Distance_Count)
        {
            if (!g_b_Req_StopCount_Distance)
            {
                Vector3 dis_v3 = transform.position - g_v3Pos_Curr;
                dis_v3.y = 0f;
                g_Race_fRunLength = Vector3.Magnitude(dis_v3);
            }
        }
        {
            // A car below height 0 goes back to the last counted waypoint, facing the next one.
            if (transform.position.y < 0)
            {
                RePos(true);
            }
        }
        if (g_bRun)
        {
            if (g_nRunStage == 1)
            {
                // Race time grows only while the car is running and the stage is 1.
                g_faccRaceTime += Time.deltaTime;
            }
        }
        bool bPar = true;
        if ((transform.eulerAngles.x > 45f && transform.eulerAngles.x < 180f)
            || (transform.eulerAngles.x < 315f && transform.eulerAngles.x > 180f))
        {
            bPar = false;
        }
        else if ((transform.eulerAngles.z > 45f && transform.eulerAngles.z < 180f)
            || (transform.eulerAngles.z < 315f && transform.eulerAngles.z > 180f))
        {
            bPar = false;
        }
        // Down force is applied last, after all other steps of this frame.
        Add_Down_Force();
    }

    /// <summary>
    /// Sending from LateUpdate reads the transform after every Update of the frame has run.
    /// </summary>
    private void LateUpdate()
    {
        Net_SendInfo();

    }

    /// <summary>
    /// Sends the player car's state in modes 15, 20 and 25 on every LateUpdate. The current torque
    /// fills all four torque arguments, steer is multiplied by 30 (the inverse of the AI's divide
    /// by 30), and g_nSID goes up by one per send so that each message carries a new number.
    /// </summary>
    private void Net_SendInfo()
    {
        if (g_bPlayerControl)
        {
            if (g_nGameMode == 15 || g_nGameMode == 20 || g_nGameMode == 25)
            {
                g_nNetSendCount++;
                int nPriority = 2;
                if (g_nGameMode != 25)
                {
                    nPriority = 0;
                }
                if (g_nNetSendCount > 0)
                {
                    g_nNetSendCount = 0;
                    NetCoreWork.Send2O_CarInfo(g_nSID
                    , g_CarCtrl.curTorque
                    , g_CarCtrl.curTorque
                    , g_CarCtrl.curTorque
                    , g_CarCtrl.curTorque
                    , g_CarCtrl.currentGear
                    , g_CarCtrl.GetComponent<Rigidbody>().velocity
                    , transform.position, transform.forward
                    , transform.rotation
                    , g_CarCtrl.gC_f_accel
                    , g_CarCtrl.boost
                    , g_CarCtrl.maxspeed, g_CarCtrl.gC_f_steer * 30f, g_Script_Now_Missile.g_n_WeaponOritent);
                    g_nSID++;
                }
            }
        }
    }

    /// <summary>
    /// While boostInput is above 1 the lights flash: the counter runs 1, 2, 3 with the lights on,
    /// and at 4 it resets to 0 with the lights off, giving three frames on and one off.
    /// </summary>
    private void SpeedUpLight()
    {
        if (g_CarCtrl.boostInput > 1f)
        {
            g_n_SpeedUp_Count++;
            g_n_SpeedUpStage = 0;
            bool bOn = true;
            if (g_n_SpeedUp_Count > 3)
            {
                g_n_SpeedUp_Count = 0;
                bOn = false;
            }
            if (bOn)
            {
                for (int nLoop = 0; nLoop < RedLightsSpeedUp.Length; nLoop++)
                {
                    RedLightsSpeedUp[nLoop].enabled = bOn;
                    RedLightsSpeedUp[nLoop].intensity = 8f;
                }
            }
            else
            {
                for (int nLoop = 0; nLoop < RedLightsSpeedUp.Length; nLoop++)
                {
                    RedLightsSpeedUp[nLoop].enabled = bOn;
                    RedLightsSpeedUp[nLoop].intensity = 8f;
                }
            }
            // The FOV is written before the step, so it climbs from 45 towards 90 in steps of 0.2
            // per frame and then stops.
            if (g_bPlayerControl)
            {
                if (g_fFovTarget < 45f)
                {
                    camfollow.CamFOV = 45f + g_fFovTarget;
                    g_fFovTarget += 0.2f;
                }
            }
        }
        else
        {
            // Without boost the lights go off and the player's FOV steps back down towards 45.
            for (int nLoop = 0; nLoop < RedLightsSpeedUp.Length; nLoop++)
            {
                RedLightsSpeedUp[nLoop].enabled = false;
            }
            if (g_bPlayerControl)
            {
                if (g_fFovTarget > 0f)
                {
                    camfollow.CamFOV = 45f + g_fFovTarget;
                    g_fFovTarget -= 0.2f;
                }
            }
        }
    }

    /// <summary>
    /// Carries out one control request; nType picks the action. 2 fires a gun, 3 fires a missile
    /// whose kind is chosen by nPara0, 4 drops a mine, 5 boosts, 6 and 7 turn the brake flag on and
    /// off, and 12 raises the shield. Any other type only requests a UI update. In the networked
    /// modes each shot is also sent through NetCoreWork.
    /// </summary>
    public void Car_Touch_Ctrl(int nType, int _Dir, int nPara0, int nPara1)
    {
        float new_Local_Speed = GetComponent<Rigidbody>().velocity.magnitude * 14f;
        float lfBrakeMag = 1f;
        new_Local_Speed = Mathf.Clamp(new_Local_Speed, 50f, 190f);
        lfBrakeMag = 1.25f - (new_Local_Speed / 200f);
        bool bFire = false;
        switch (nType)
        {
            // Guns alternate sides: a shot from side 0 makes the next one use side 1. The count is
            // spent even if the gun script for that side is missing.
            case 2:
                if (g_nItem_Gun > 0)
                {
                    g_nItem_Gun--;
                    if (g_GunShotSide == 0)
                    {
                        if (g_Script_Now_Gun0)
                        {
                            g_Script_Now_Gun0.Fire_Start(0, nPara0, g_nWD_L_Gun);
                            if (g_nGameMode == 15 || g_nGameMode == 20 || g_nGameMode == 25)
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
                            if (g_nGameMode == 15 || g_nGameMode == 20 || g_nGameMode == 25)
                            {
                                NetCoreWork.Send2O_CarShoot(2, 1, nPara0, g_nWD_L_Gun);
                            }
                        }
                        g_GunShotSide = 0;
                    }
                }
                break;
            // nPara1 must be 0. nPara0 selects normal (0), AIR (1) or ZEUS (2); AIR and ZEUS also
            // need their launcher permission. Only one missile kind is tried per call.
            case 3:
                {
                    bFire = false;
                    if (g_nItem_Missile > 0 && nPara1 == 0 && nPara0 == 0)
                    {
                        g_nItem_Missile--;
                        bFire = true;
                    }
                    else
                    {
                        if (g_nItem_Missile_AIR > 0 && nPara1 == 0 && nPara0 == 1 && g_b_Missile_Air_Allow)
                        {
                            g_nItem_Missile_AIR--;
                            bFire = true;
                        }
                        else
                        {
                            if (g_nItem_Missile_ZEUS > 0 && nPara1 == 0 && nPara0 == 2 && g_b_Missile_Zeus_Allow)
                            {
                                g_nItem_Missile_ZEUS--;
                                bFire = true;
                            }
                        }
                    }
                    if (bFire)
                    {
                        if (g_Script_Now_Missile)
                        {
                            g_Script_Now_Missile.Fire_Start(g_nWD_L_Launcher, nPara0);
                            if (g_nGameMode == 15 || g_nGameMode == 20 || g_nGameMode == 25)
                            {
                                NetCoreWork.Send2O_CarShoot(3, g_nWD_L_Launcher, nPara0, -99);
                            }
                        }
                    }
                    break;
                }
            // The mine script is checked before the count is spent, so without a mine script the
            // count stays as it is.
            case 4:
                if (g_nItem_Mine > 0 && g_Script_Now_Mine)
                {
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
                }
                break;
            // If not boosting (boostInput exactly 1), boost starts at g_turbo_f_boost for 5
            // seconds. Each further use while boosting multiplies it by 1.1, but only while it is
            // below 1.5 times the base: with a base of 1.2 it goes 1.32, 1.45, 1.60, 1.76, 1.93
            // and then stops. Every use spends an item and none of them extends the timer.
            case 5:
                if (g_nItem_Speed > 0)
                {
                    if (g_CarCtrl.boostInput == 1f)
                    {
                        g_nItem_Speed--;
                        g_CarCtrl.boostInput = g_turbo_f_boost;
                        g_f_BoostTime = 5f;
                    }
                    else
                    {
                        g_nItem_Speed--;
                        if (g_CarCtrl.boostInput < g_turbo_f_boost * 1.5f)
                        {
                            g_CarCtrl.boostInput *= 1.1f;
                        }
                    }
                    Debug.Log("turbo " + g_CarCtrl.boostInput);
                }
                break;
            case 6:
                g_bBrake = true;
                break;
            case 7:
                g_bBrake = false;
                break;
            case 10:
                {
                    break;
                }
            case 11:
                {
                    break;
                }
            // A shield use restarts the 3-second timer even if the shield is already up.
            case 12:
                if (g_nItem_Shield > 0)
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
        // Set on every call, whether or not anything was spent.
        g_bReqUIUpdate = true;
    }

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

    /// <summary>
    /// Matches weapon models, paint and driving values to the current level fields. It shows the
    /// chosen weapon bodies and picks the matching missile, gun and mine scripts, then reads
    /// records from XML_DB.g_lis_cardetail by type nT and level nLv. Each record's strContent is
    /// split on '_', and its first field (the second one too for suspension) is parsed as a float.
    /// </summary>
    public void Update_Inside_Property()
    {
        if (!g_CarCtrl)
        {
            g_CarCtrl = GetComponent<VehicleControl>();
        }
        Component[] spts;
        // BodyShow gets the level of every weapon part so each child can decide what to show. When
        // several mine scripts exist, the last one is kept.
        spts = GetComponentsInChildren<Shoot_Missile>();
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
        string[] str_ele;
        // Engine records (type 1) set the top speed on the controller and as car power; the player
        // car also passes it to the camera. If several records match, the last one wins.
        for (int nLoop = 0; nLoop < XML_DB.g_lis_cardetail.Count; nLoop++)
        {
            if (XML_DB.g_lis_cardetail[nLoop].nT == 1 && (XML_DB.g_lis_cardetail[nLoop].nLv == g_n_CS1_Engine))
            {
                str_Value = (XML_DB.g_lis_cardetail[nLoop].strContent);
                str_ele = str_Value.Split('_');
                float lfMaxSpeed = float.Parse(str_ele[0]);
                g_CarCtrl.gP_f_maxspeed = lfMaxSpeed;
                {
                    g_CarCtrl.carSetting.carPower = lfMaxSpeed;
                    Debug.Log("maxspeed " + g_CarCtrl.gP_f_maxspeed);
                    if (g_bPlayerControl)
                    {
                        camfollow.g_f_CarSpeedMax = lfMaxSpeed;
                    }
                }
            }
        }
        // Turbo records (type 2) set the boost multiplier, for example 50 gives 1.5, and fix the
        // lasting time at 5 seconds.
        for (int nLoop = 0; nLoop < XML_DB.g_lis_cardetail.Count; nLoop++)
        {
            if (XML_DB.g_lis_cardetail[nLoop].nT == 2 && (XML_DB.g_lis_cardetail[nLoop].nLv == g_n_CS2_Turbo))
            {
                str_Value = (XML_DB.g_lis_cardetail[nLoop].strContent);
                str_ele = str_Value.Split('_');
                g_turbo_f_boost = (float.Parse(str_ele[0]) + 100f) / 100f;
                g_turbo_f_lastingTime = 5f;
            }
        }
        // Gear records (type 3) scale every gear ratio in place by the value divided by 100.
        // Because the existing ratios are multiplied, each call applies the factor again: 110
        // twice gives 1.21 times the starting ratios.
        for (int nLoop = 0; nLoop < XML_DB.g_lis_cardetail.Count; nLoop++)
        {
            if (XML_DB.g_lis_cardetail[nLoop].nT == 3 && (XML_DB.g_lis_cardetail[nLoop].nLv == g_n_CS3_Gear))
            {
                str_Value = (XML_DB.g_lis_cardetail[nLoop].strContent);
                str_ele = str_Value.Split('_');
                float lf_GearFactor = float.Parse(str_ele[0]) / 100f;
                Debug.Log("engine torgue " + g_CarCtrl.curTorque);
                for (int nLoop2 = 0; nLoop2 < g_CarCtrl.carSetting.gears.Length; nLoop2++)
                {
                    g_CarCtrl.carSetting.gears[nLoop2] = g_CarCtrl.carSetting.gears[nLoop2] * lf_GearFactor;
                }
            }
        }

        float lf_springs = 0f;
        float lf_dampers = 0f;
        // Wheel records (type 4) set stiffness. Type 5, the brake level, is not read here.
        for (int nLoop = 0; nLoop < XML_DB.g_lis_cardetail.Count; nLoop++)
        {
            if (XML_DB.g_lis_cardetail[nLoop].nT == 4 && (XML_DB.g_lis_cardetail[nLoop].nLv == g_n_CS4_Wheel))
            {
                str_Value = (XML_DB.g_lis_cardetail[nLoop].strContent);
                str_ele = str_Value.Split('_');
                lf_springs = float.Parse(str_ele[0]);
                g_CarCtrl.carSetting.stiffness = lf_springs;
                Debug.Log("stiffness " + lf_springs);
            }
        }

        // Suspension records (type 6) hold two '_'-separated values, springs first and dampers
        // second.
        for (int nLoop = 0; nLoop < XML_DB.g_lis_cardetail.Count; nLoop++)
        {
            if (XML_DB.g_lis_cardetail[nLoop].nT == 6 && (XML_DB.g_lis_cardetail[nLoop].nLv == g_n_CS6_susp))
            {
                str_Value = (XML_DB.g_lis_cardetail[nLoop].strContent);
                str_ele = str_Value.Split('_');
                lf_springs = float.Parse(str_ele[0]);
                lf_dampers = float.Parse(str_ele[1]);
                g_CarCtrl.carSetting.springs = lf_springs;
                g_CarCtrl.carSetting.dampers = lf_dampers;
            }
        }
        // The launcher record must split into at least 4 '_'-separated fields. A "1" in field 1
        // allows AIR missiles and a "1" in field 2 allows ZEUS; these flags are only ever set to
        // true here.
        string str_wd = XML_DB.Get_WeaponDetail_Content(0, 0, g_nWD_L_Launcher);
        string str_Ver;
        string[] str_wds = str_wd.Split('_');
        if (str_wds.Length >= 4)
        {
            str_Ver = str_wds[1];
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
        // In the networked modes, other players' cars become kinematic, so physics no longer moves
        // them.
        if (g_nGameMode == 15 || g_nGameMode == 20 || g_nGameMode == 25)
        {
            if (!g_bPlayerControl)
            {
                GetComponent<Rigidbody>().isKinematic = true;
            }
        }
    }

    public void Init_Set_TargetPos()
    {
    }

    /// <summary>
    /// Sets the stage that the AI, timers and weapon methods check; see g_nRunStage.
    /// </summary>
    public void RunStart(int _stage)
    {
        g_nRunStage = _stage;
    }

    /// <summary>
    /// Reacts to contacts according to the other object's name. Checks run in a fixed order and
    /// only the first match counts: Bullet, Tree, Pillar, Missile, Car, SIDE_OUT, Mine, traps. So a
    /// name containing both "Missile" and "Car" is treated as a missile.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.contacts.Length <= 0)
        {
            return;
        }
        Debug.Log(collision.gameObject.name);
        Vector3 Par_spawnPosition;
        float lfForceAmount;
        blink objTmp;
        bool bIn = false;
        // bIn is true when the first contact lies less than 90 degrees from the car's forward
        // direction on the ground, meaning the hit is in front of the car's middle.
        if (collision.contacts.Length > 0)
        {
            Vector3 targetDir = collision.contacts[0].point - transform.position;
            targetDir.y = 0;
            float angle = Vector3.Angle(transform.forward, targetDir);
            if (angle < 90)
            {
                bIn = true;
            }
            else
            {
                bIn = false;
            }
        }
        foreach (ContactPoint contact in collision.contacts)
        {
            Debug.DrawRay(contact.point, contact.normal, Color.white);
        }
        if ((collision.gameObject.name.Contains("Bullet")))
        {
            // With the shield down, a bullet turns the car by a random yaw of up to plus or minus
            // its power in degrees, and cuts throttle to -0.5.
            if (g_n_ShieldUPStage == 0)
            {
                bullet bullet = collision.gameObject.GetComponent<bullet>();
                float rndAngle = 0f;
                if (bullet)
                {
                    rndAngle = UnityEngine.Random.Range(-bullet.g_nDestoryPower, bullet.g_nDestoryPower);
                    Vector3 vCarAngle = transform.eulerAngles;
                    vCarAngle.y += rndAngle;
                    transform.rotation = Quaternion.Euler(vCarAngle);
                    g_CarCtrl.gC_f_accel = -0.5f;
                    g_n_Hit_Brake_Count = bullet.g_nDestoryPower;
                }
                g_n_Non_Accel_Count = 0;
                g_n_Non_Accel_Level = 10;
                if (!g_bPlayerControl && g_nGameMode == 10)
                {
                    transform.position = g_Net_v3_Pos;
                }
            }
        }
        else
        {
            // A tree hit in front while accelerating starts the tree-escape state used by
            // NPC_Running and the recovery in Update.
            if ((collision.gameObject.name.Contains("Tree")))
            {
                if (bIn)
                {
                    if (g_CarCtrl.gC_f_accel > 0f)
                    {
                        g_b_HitTree = true;
                    }
                }
                // In mode 2 each tree hit costs 100 - g_nArmor * 10 armor; at 0 or below, armor
                // stays at 0 and the car stops running.
                if (g_nGameMode == 2)
                {
                    g_nArmorDefend = g_nArmorDefend - (100 - g_nArmor * 10);
                    if (g_nArmorDefend <= 0)
                    {
                        g_nArmorDefend = 0;
                        g_bRun = false;
                    }
                }
            }
            else
            {
                // Pillars behave exactly like trees, including the mode 2 armor cost.
                if ((collision.gameObject.name.Contains("Pillar")))
                {
                    if (bIn)
                    {
                        if (g_CarCtrl.gC_f_accel > 0f)
                        {
                            g_b_HitTree = true;
                        }
                    }
                    Debug.Log("hit Pillar ");
                    if (g_nGameMode == 2)
                    {
                        g_nArmorDefend = g_nArmorDefend - (100 - g_nArmor * 10);
                        if (g_nArmorDefend <= 0)
                        {
                            g_nArmorDefend = 0;
                            g_bRun = false;
                        }
                    }
                }
                else
                {
                    if ((collision.gameObject.name.Contains("Missile")))
                    {
                        if (g_n_ShieldUPStage == 0)
                        {
                            Missile missile = collision.gameObject.GetComponent<Missile>();
                            lfForceAmount = 0f;
                            if (missile)
                            {
                                // The damage left after defence, times 10000, becomes an upward
                                // force, clamped to [0, 3,000,000]. Power 80 against defence 50
                                // gives 300,000. The position is a random offset from the car's
                                // centre, so the force can also tip the car.
                                lfForceAmount = missile.g_nDestoryPower - g_nArmorDefend;
                            }
                            g_n_Non_Accel_Count = 0;
                            g_n_Non_Accel_Level = 60;
                            Par_spawnPosition.x = UnityEngine.Random.Range(-0.5f, 0.5f);
                            Par_spawnPosition.y = 0f;
                            Par_spawnPosition.z = UnityEngine.Random.Range(-0.5f, 0.5f);
                            float lfForce = Mathf.Clamp(lfForceAmount * 10000f, 0f, +300.0f * 10000);
                            Vector3 liftForce = Vector3.up * lfForce;
                            GetComponent<Rigidbody>().AddForceAtPosition(liftForce, transform.position + Par_spawnPosition);
                            {
                                Rand_LineID();
                                Quaternion spawnRotation = Quaternion.FromToRotation(Vector3.up, Vector3.zero);
                                Vector3 spawnPosition = transform.position;
                                GameObject gobj_tmp = Instantiate(Effect_Smoke_Small, spawnPosition, spawnRotation) as GameObject;
                                followObj spt = gobj_tmp.GetComponent<followObj>();
                                spt.follow_GObj = gameObject;
                            }
                            if (!g_bPlayerControl && g_nGameMode == 10)
                            {
                                transform.position = g_Net_v3_Pos;
                            }
                            if (g_nGameMode == 2)
                            {
                                g_nArmorDefend = g_nArmorDefend - Mathf.Max((int)lfForceAmount, 0);
                                if (g_nArmorDefend <= 0)
                                {
                                    g_nArmorDefend = 0;
                                    g_bRun = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Contact with another car spawns sparks and picks a new lane offset.
                        if ((collision.gameObject.name.Contains("Car")))
                        {
                            ContactPoint contact = collision.contacts[0];
                            Quaternion rotation = Quaternion.FromToRotation(Vector3.up, contact.normal);
                            Vector3 position = contact.point;
                            GameObject tmp_GObj = Instantiate(Effect_Spark, position, rotation) as GameObject;
                            Vector3 target = collision.gameObject.transform.position - gameObject.transform.position;
                            float angle = Vector3.Angle(transform.forward, target);
                            if (!g_bPlayerControl && g_nGameMode == 10)
                            {
                                transform.position = g_Net_v3_Pos;
                            }
                            Rand_LineID();
                        }
                        else
                        {
                            // Wall contact records which side hit (see g_n_HitSide), costs armor
                            // in mode 2 and picks a new lane offset.
                            if ((collision.gameObject.name.Contains("SIDE_OUT")))
                            {
                                if (g_nGameMode == 2)
                                {
                                    g_nArmorDefend = g_nArmorDefend - (100 - g_nArmor * 10);
                                    if (g_nArmorDefend <= 0)
                                    {
                                        g_nArmorDefend = 0;
                                        g_bRun = false;
                                    }
                                }
                                if (bIn)
                                {
                                    g_n_HitSide = 1;
                                }
                                else
                                {
                                    g_n_HitSide = 2;
                                }
                                Rand_LineID();
                                ContactPoint contact = collision.contacts[0];
                                Quaternion rotation = Quaternion.FromToRotation(Vector3.up, contact.normal);
                                Vector3 position = contact.point;
                                GameObject tmp_GObj = Instantiate(Effect_Spark, position, rotation) as GameObject;
                                if (!g_bPlayerControl && g_nGameMode == 10)
                                {
                                    transform.position = g_Net_v3_Pos;
                                }
                            }
                            else
                            {
                                // A mine lifts the car like a missile, with the same force rule
                                // and cap, but it is not blocked by the shield and costs no armor.
                                if (((collision.gameObject.name.Contains("Mine"))))
                                {
                                    Mine mine = collision.gameObject.GetComponent<Mine>();
                                    if (mine)
                                    {
                                        lfForceAmount = mine.g_nDestoryPower - g_nArmorDefend;
                                        g_n_Hit_Brake_Count = 3;
                                        g_n_Non_Accel_Count = 0;
                                        g_n_Non_Accel_Level = 120;
                                        Par_spawnPosition.x = UnityEngine.Random.Range(-0.5f, 0.5f);
                                        Par_spawnPosition.y = 0f;
                                        Par_spawnPosition.z = UnityEngine.Random.Range(-0.5f, 0.5f);
                                        float lfForce = Mathf.Clamp(lfForceAmount * 10000f, 0f, +300.0f * 10000);
                                        Vector3 liftForce = Vector3.up * lfForce;
                                        GetComponent<Rigidbody>().AddForceAtPosition(liftForce, transform.position + Par_spawnPosition);
                                        if (!g_bPlayerControl && g_nGameMode == 10)
                                        {
                                            transform.position = g_Net_v3_Pos;
                                        }
                                    }
                                }
                                else
                                {
                                    // Traps slow the car through the hit counters and cost armor
                                    // in mode 2, with no force applied.
                                    if ((collision.gameObject.name.Contains("traps")))
                                    {
                                        g_n_Hit_Brake_Count = 10;
                                        g_n_Non_Accel_Count = 0;
                                        g_n_Non_Accel_Level = 10;
                                        if (g_nGameMode == 2)
                                        {
                                            g_nArmorDefend = g_nArmorDefend - (100 - g_nArmor * 10);
                                            if (g_nArmorDefend <= 0)
                                            {
                                                g_nArmorDefend = 0;
                                                g_bRun = false;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    public void mv_Speed_Up()
    {
    }

    /// <summary>
    /// Counts the boost down. Once the timer is spent, boostInput goes back to 1 on every frame, so
    /// a boost set without a timer lasts a single frame. Networked cars that are not the player's
    /// are skipped.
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
            g_f_BoostTime = 0;
            g_CarCtrl.boostInput = 1f;
        }
    }

    /// <summary>
    /// Starts the waypoint chain at waypoint 0, with the first direction pointing from waypoint 0
    /// towards waypoint 1 when clockwise, or towards the last waypoint otherwise. A clockwise track
    /// needs at least two waypoints.
    /// </summary>
    private void Set_Init_Target_Dir()
    {
        int nTmp;
        if (g_bClockWise)
        {
            nTmp = 1;
        }
        else
        {
            nTmp = gDat_Battle.lis_WayPoint.Count - 1;
        }
        g_v3Pos_Next = gDat_Battle.lis_WayPoint[0].v3Centre;
        g_v3Pos_Next2 = gDat_Battle.lis_WayPoint[nTmp].v3Centre;
        g_v3_Target_Dir = gDat_Battle.lis_WayPoint[nTmp].v3Centre - gDat_Battle.lis_WayPoint[0].v3Centre;
        g_v3_Target_Dir.y = 0;
    }

    /// <summary>
    /// Wrong-way recovery for every car, whatever its run stage. Between 60 and 100 degrees off
    /// g_v3_Target_Dir the timer holds its value; at 100 degrees or more it counts up, and after
    /// more than 5 seconds the car is put back at the last waypoint facing the next one.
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
        if ((angle_Fwd < 100f))
        {
            return;
        }
        g_f_FacingBackTime += Time.deltaTime;
        if (g_f_FacingBackTime > 5f)
        {
            RePos(true);
            g_f_FacingBackTime = 0f;
        }
        float spd = GetComponent<Rigidbody>().velocity.magnitude * 3f;
        if ((spd > 80f && g_f_FacingBackTime > 10f))
        {
            transform.LookAt(g_v3Pos_Next);
        }
    }

    /// <summary>
    /// Handles waypoint and boost triggers. A trigger named like "SB_12" has its id parsed from the
    /// text after the first '_', and int.Parse throws if that text is not a number. A counted
    /// waypoint becomes the current one, the chain moves on by one in the driving direction with
    /// wrap-around, and laps, target speed and leg distance are updated.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        bool bNewRound = false;
        int wp_ID = 0;
        int wp_ID_Prev = 0;
        int wp_ID_Next = 0;
        int wp_ID_Next2 = 0;
        blink objTmp;
        bool bAllow = true;
        if (other.gameObject.name.Contains("SB_"))
        {
            string wp_Name = other.gameObject.name;
            string[] words = wp_Name.Split('_');
            wp_ID = int.Parse(words[1]);
            wp_ID_Prev = wp_ID;
            if (!g_b_ZeroWPTouch && wp_ID_Prev == 0)
            {
                g_b_Start_Distance_Count = true;
                g_b_ZeroWPTouch = true;
            }
            // SB_68 marks the half-lap point; see g_b_HalfWPTouch.
            if (!g_b_HalfWPTouch && wp_ID == 68)
            {
                g_b_HalfWPTouch = true;
            }
        }
        else
        {
            if (other.gameObject.name.Contains("Sensor_Acc"))
            {
                mv_Speed_Up();
            }
        }
        if (other.gameObject.name.Contains("SB_"))
        {
            // Nothing counts before SB_0 has been touched, or while NPC_Running has the car
            // flagged as backwards.
            if ((g_b_ZeroWPTouch && !g_b_BackFacing && bAllow))
            {
                // A lap armed by the previous trigger is added here. With 3 total laps, the lap
                // that would make the count 4 sets it back to 3, stops the car's run and limits
                // its maximum speed to 100.
                if (g_bNextRoadSet_CircleUp)
                {
                    if (g_b_ZeroWPTouch && g_b_HalfWPTouch)
                    {
                        g_bNextRoadSet_CircleUp = false;
                        g_nCircle++;
                        if (g_nCircle > g_nRace_TotalCircle)
                        {
                            g_bRun = false;
                            g_nCircle -= 1;
                            g_CarCtrl.maxspeed = 100f;
                        }
                    }
                }
                g_Race_nLastSetBlock = wp_ID_Prev;
                if (g_bPlayerControl)
                {
                    CreateTraps.g_n_Player_Rech_Block = wp_ID_Prev;
                }
                if (wp_ID_Prev < gDat_Battle.lis_WayPoint.Count && wp_ID_Prev >= 0)
                {
                    g_v3Pos_Curr = gDat_Battle.lis_WayPoint[wp_ID_Prev].v3Centre;
                }
                // The next id is one step in the driving direction. Counter-clockwise, reaching id
                // 0 arms the lap count during the race.
                if (g_bClockWise)
                {
                    wp_ID = wp_ID_Prev + 1;
                }
                else
                {
                    wp_ID = wp_ID_Prev - 1;
                    if (g_nRunStage == 1)
                    {
                        if (wp_ID == 0)
                        {
                            if (g_b_ZeroWPTouch && g_b_HalfWPTouch)
                            {
                                g_bNextRoadSet_CircleUp = true;
                            }
                        }
                    }
                }
                // An id past either end wraps: clockwise with 10 waypoints, hitting SB_9 gives id
                // 10, which becomes 0 and arms the lap, so the following SB_0 adds it.
                // Counter-clockwise, id -1 becomes the last index.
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
                    if (g_nRunStage == 1)
                    {
                        if (g_bClockWise)
                        {
                            if (g_b_ZeroWPTouch && g_b_HalfWPTouch)
                            {
                                g_bNextRoadSet_CircleUp = true;
                            }
                        }
                    }
                }
                // The target speed is the next waypoint's P0, scaled for computer cars by
                // g_f_CPU_Car_Speed_T2.
                g_fTargetSpeed = gDat_Battle.lis_WayPoint[wp_ID].P0 * (g_bPlayerControl ? 1f : g_f_CPU_Car_Speed_T2);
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
                // The waypoint after next wraps the same way: with 10 waypoints, 10 becomes 0 and
                // -1 becomes 9.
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
                // The target direction becomes the flat direction from the current waypoint to the
                // next one; the wrong-way checks and the AI's run mode compare against it.
                g_v3_Target_Dir = g_v3Pos_Next - g_v3Pos_Curr;
                g_v3_Target_Dir.y = 0f;
                if (g_b_Start_Distance_Count)
                {
                    Vector3 dis_v3 = g_v3Pos_Next - g_v3Pos_Curr;
                    dis_v3.y = 0f;
                    g_Race_fRunLength = 0f;
                    // The leg just driven between waypoint centres is added up here and the one
                    // ahead kept for the next waypoint; the part of the current leg already covered
                    // is kept in g_Race_fRunLength, so the total progress is their sum.
                    g_Race_fAccDistance += g_Race_fLegLength;
                    g_Race_fLegLength = Vector3.Magnitude(dis_v3);
                }
            }
            else
            {
                return;
            }
        }
    }

    /// <summary>
    /// Picks a random lane offset from -2 to 2 (Unity's float Random.Range includes both ends).
    /// </summary>
    private void Rand_LineID()
    {
        g_fRaceTrackLineID = UnityEngine.Random.Range(0f, 4f) - 2f;
    }

    /// <summary>
    /// Raises the shield for 3 seconds and shows it; ShieldUp_Update lowers it again.
    /// </summary>
    public void ShieldUp_Enable()
    {
        g_f_ShieldUpTime = 3f;
        g_n_ShieldUPStage = 1;
        g_scp_ShieldUP.GetComponent<Renderer>().enabled = true;
    }

    /// <summary>
    /// The timer keeps falling below zero; the stage drops only once, when it first goes below
    /// zero. In the last half second the renderer switches on and off every frame.
    /// </summary>
    private void ShieldUp_Update()
    {
        g_f_ShieldUpTime -= Time.deltaTime;
        if (g_f_ShieldUpTime < 0 && g_n_ShieldUPStage == 1)
        {
            g_n_ShieldUPStage = 0;
            g_scp_ShieldUP.GetComponent<Renderer>().enabled = false;
        }
        if (g_f_ShieldUpTime > 0 && g_f_ShieldUpTime < 0.5)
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
    /// Random weapon use for computer cars, and for the player car at stage 2. Every 31st call
    /// while running, it rolls an integer from 0 up to, but not including, 40 * (scene count -
    /// scene id). Networked computer cars are skipped.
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
        if (g_n_CPU_Shot_Count > 30 && g_bRun)
        {
            int nWPN = 0;
            if (gDat_Battle.g_s_nSceneID < 16)
            {
                nWPN = UnityEngine.Random.Range(0, 40 * XML_DB.g_lis_Scene.Count - (gDat_Battle.g_s_nSceneID) * 40);
            }
            else
            {
                nWPN = UnityEngine.Random.Range(0, 40 * XML_DB.g_lis_Scene.Count - (gDat_Battle.g_s_nSceneID) * 40);
            }
            // Only the listed values act: 0–3 fire a gun, 6–7 raise the shield, 10–11, 13–14 and
            // 15–16 fire normal, AIR and ZEUS missiles, 20–21 drop a mine and 30–31 boost. With 20
            // scenes and scene id 5 the roll covers 600 values, so a gun shot comes on 4 of them;
            // later scene ids narrow the roll and make weapon use more frequent.
            switch (nWPN)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                    Car_Touch_Ctrl(2, 0, 0, 0);
                    break;
                case 4:
                case 5:
                    break;
                case 6:
                case 7:
                    Car_Touch_Ctrl(12, 0, 0, 0);
                    g_n_HeliAllowCount = 0;
                    break;
                case 8:
                case 9:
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
                case 22:
                case 23:
                    break;
                case 30:
                case 31:
                    Car_Touch_Ctrl(5, 0, 0, 0);
                    break;
            }
            g_n_CPU_Shot_Count = 0;
        }
    }

    /// <summary>
    /// Draws the driver's name above other cars in mode 15 only. The label is skipped when the car
    /// is off screen or more than 80 degrees to the side of the camera's forward direction on the
    /// ground, which also removes cars behind the camera.
    /// </summary>
    private void OnGUI()
    {
        if (g_nGameMode != 15)
        {
            return;
        }
        if (g_bPlayerControl)
        {
            return;
        }
        Vector3 wpos = Camera.main.WorldToScreenPoint(transform.position + Vector3.up * 3);
        if (wpos.x < 0 || wpos.x > Screen.width)
        {
            return;
        }
        if (wpos.y < 0f || wpos.y > Screen.height)
        {
            return;
        }
        Vector3 v3_PlayerDir = transform.position - Camera.main.transform.position;
        v3_PlayerDir.y = 0;
        Vector3 v3_CamDir = Camera.main.transform.forward;
        v3_CamDir.y = 0f;
        float angleWithCam = Vector3.Angle(v3_CamDir, v3_PlayerDir);
        if (angleWithCam > 80f)
        {
            return;
        }
        GUIStyle gUIStyle_Label = new GUIStyle();
        // The font scales with screen height from 20 at 720 pixels, so 1080 pixels gives 30.
        gUIStyle_Label.fontSize = 20 * Screen.height / 720;
        gUIStyle_Label.alignment = TextAnchor.UpperCenter;
        gUIStyle_Label.normal.textColor = Color.white;
        // GUI coordinates grow downwards while screen points grow upwards, so the height is
        // flipped. The 400-pixel box is centred on the car.
        GUI.Label(new Rect(wpos.x - 200f, Screen.height - wpos.y, 400f, 100f), g_str_DriverName, gUIStyle_Label);
    }

    /// <summary>
    /// When requested, pushes down with 500 times the speed in units of velocity times 2.7, so 10
    /// m/s gives 27 and a force of 13,500. The request is cleared on every call.
    /// </summary>
    private void Add_Down_Force()
    {
        float new_Local_Speed = GetComponent<Rigidbody>().velocity.magnitude * 2.70f;
        if (g_b_AddDownForce)
        {
            GetComponent<Rigidbody>().AddForce(Vector3.down * 500f * new_Local_Speed);
            Debug.Log("add down force");
        }
        g_b_AddDownForce = false;
    }

}
