// Stand-in for the game's multiplayer client (NetCoreWork): nothing is sent; each Send2O_* call is recorded in g_lis_Sent.
using System.Collections.Generic;
using UnityEngine;

public static class NetCoreWork
{
	public class clsRoomMember
	{
		public bool bUse;
		public int nStatus;
		public GameObject g_obj;
		public int nID;
	}

	public static List<clsRoomMember> g_lis_RoomMemeber = new List<clsRoomMember>();
	public static List<string> g_lis_Sent = new List<string>();

	public static void Send2O_CarInfo(int nSID, float fTorqueFL, float fTorqueFR, float fTorqueRL, float fTorqueRR, int nGear,
		Vector3 v3Velocity, Vector3 v3Pos, Vector3 v3Forward, Quaternion quaRot, float fAccel, float fBoost, float fMaxSpeed, float fSteer, int nWeaponOrient)
	{
		g_lis_Sent.Add("CarInfo " + nSID + " " + fTorqueFL + " " + fTorqueFR + " " + fTorqueRL + " " + fTorqueRR + " " + nGear + " "
			+ v3Velocity + " " + v3Pos + " " + v3Forward + " " + quaRot + " " + fAccel + " " + fBoost + " " + fMaxSpeed + " " + fSteer + " " + nWeaponOrient);
	}

	public static void Send2O_CarShoot(int nType, int nPara0, int nPara1, int nPara2)
	{
		g_lis_Sent.Add("CarShoot " + nType + " " + nPara0 + " " + nPara1 + " " + nPara2);
	}
}
