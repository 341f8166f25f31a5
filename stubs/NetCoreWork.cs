// Stand-in for the game's multiplayer client (NetCoreWork): nothing is sent; each Send2O_* call is recorded in g_lis_Sent.
// The room's members come from the setting NET_ROOM_MEMBERS (member ids, the player's own first), empty when unset; nothing is received.
using System;
using System.Collections.Generic;
using System.Linq;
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

	public static List<clsRoomMember> g_lis_RoomMemeber = (Environment.GetEnvironmentVariable("NET_ROOM_MEMBERS") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries)
		.Select(s => new clsRoomMember { bUse = true, nStatus = 2, nID = int.Parse(s) }).ToList();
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
