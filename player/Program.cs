// The host program that plays the engine's part: starts the game at level 0 and runs frames and typed commands from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using iGUI;

public static class Program
{
	/// <summary>
	/// Printed whenever a command is unknown or has the wrong number of words, so a mistyped
	/// command never stops the run.
	/// </summary>
	const string USAGE = "commands: frames N | click NAME [VALUE] | show NAME | gv I [V] | away N | level N | cars | drive ACCEL STEER | auto | quit";
	static readonly CultureInfo INV = CultureInfo.InvariantCulture;

	/// <summary>
	/// WWW_SERVER is filled only when it is unset or empty, so a value given from outside is kept;
	/// the exit code is always 0, because a failing command is printed rather than thrown.
	/// </summary>
	public static int Main(string[] args)
	{
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("WWW_SERVER")))
			Environment.SetEnvironmentVariable("WWW_SERVER", GameServer.Start(0).Url);
		Run(Console.In, Console.Out);
		return 0;
	}

	// Starts the game at level 0 and runs the commands read from input; the answers and the game's own output go to output.
	public static void Run(TextReader input, TextWriter output)
	{
		// The game's own Console output goes to the same writer as the answers; the finally block
		// puts the caller's Console.Out back even when a command throws past Commands.
		TextWriter old = Console.Out;
		Console.SetOut(output);
		try { Commands(input); }
		finally { Console.SetOut(old); }
	}

	static void Commands(TextReader input)
	{
		// Levels must be registered before LoadLevelNow(0) can load level 0, which every run
		// starts from.
		Levels.Register();
		StandIn.LoadLevelNow(0);

		// When the input is empty (the first read already gives null), the game runs 300 frames of
		// 1/30 s each, about 10 s of frame time, and stops; a blank first line instead enters the
		// loop and is skipped.
		string strLine = input.ReadLine();
		if (strLine == null)
		{
			Frames(300);
			return;
		}
		for (; strLine != null; strLine = input.ReadLine())
		{
			// A null separator splits on any whitespace and RemoveEmptyEntries drops the runs, so
			// "  frames   5 " becomes ["frames", "5"].
			string[] a = strLine.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (a.Length == 0) continue;
			// quit ends the loop, and any lines after it are never read.
			if (a[0] == "quit") break;
			// A failing command is reported and the next line is still read; for example "frames
			// x" prints "> frames failed: FormatException: ..." and the game keeps its state.
			try { Command(a); }
			catch (Exception e) { Console.WriteLine("> " + a[0] + " failed: " + e.GetType().Name + ": " + e.Message); }
		}
	}

	static void Command(string[] a)
	{
		string strCmd = a[0];
		// Word counts are checked exactly, so "frames" without N falls through to the usage line
		// instead of throwing.
		if (strCmd == "frames" && a.Length == 2) Frames(int.Parse(a[1], INV));
		else if (strCmd == "click" && (a.Length == 2 || a.Length == 3)) Click(a[1], a.Length == 3 ? a[2] : null);
		else if (strCmd == "show" && a.Length == 2) Show(a[1]);
		else if (strCmd == "gv" && (a.Length == 2 || a.Length == 3))
		{
			// The index is not range-checked here; a bad one throws, and Commands reports it. A
			// new value is saved at once through GV_Save, and then the value is read back and
			// printed.
			int n = int.Parse(a[1], INV);
			if (a.Length == 3)
			{
				XML_DB.g_lis_GV_I[n].nValue = int.Parse(a[2], INV);
				XML_DB.GV_Save();
			}
			Console.WriteLine("> gv " + n + " = " + (int)XML_DB.g_lis_GV_I[n].nValue);
		}
		else if (strCmd == "away" && a.Length == 2)
		{
			// The user leaves the app N seconds (following the ad on screen) and comes back.
			welvitra_adv_work.Away(long.Parse(a[1], INV));
			Console.WriteLine("> away " + a[1] + " s, back in the app");
		}
		else if (strCmd == "level" && a.Length == 2)
		{
			int n = int.Parse(a[1], INV);
			// Loading a level in the middle of a run replaces the scene, so GUI codes and cars
			// found by later commands belong to the new level.
			StandIn.LoadLevelNow(n);
			Console.WriteLine("> level " + n + " loaded");
		}
		else if (strCmd == "cars" && a.Length == 1) Cars();
		else if (strCmd == "drive" && a.Length == 3) Drive(float.Parse(a[1], INV), float.Parse(a[2], INV));
		else if (strCmd == "auto" && a.Length == 1) Auto();
		else Console.WriteLine("> " + USAGE);
	}

	static void Frames(int n)
	{
		// Each step is a fixed 1/30 s no matter how long it takes to run, so N frames always feed
		// the game the same N/30 s of frame time.
		for (int i = 0; i < n; i++) StandIn.Frame(1f / 30f);
		Console.WriteLine("> ran " + n + " frames, level " + Application.loadedLevel + ", time " + Time.time.ToString("0.00", INV) + " s");
	}

	// The level's GUI code components (iGUICode_*) in the scene.
	static List<MonoBehaviour> GuiCodes()
	{
		// Matching is by type-name prefix over every MonoBehaviour of every scene object, so a
		// level with several such codes gives several entries.
		List<MonoBehaviour> lis = new List<MonoBehaviour>();
		foreach (GameObject go in StandIn.SceneObjects)
			foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
				if (mb.GetType().Name.StartsWith("iGUICode_")) lis.Add(mb);
		return lis;
	}

	static iGUIElement FindElement(string strName)
	{
		// Transform.Find looks under each GUI code's own object; the first code holding an
		// iGUIElement of that name wins, and the result is null when none does.
		foreach (MonoBehaviour mb in GuiCodes())
		{
			Transform t = mb.transform.Find(strName);
			if (t && t.GetComponent<iGUIElement>()) return t.GetComponent<iGUIElement>();
		}
		return null;
	}

	static void Click(string strName, string strValue)
	{
		const BindingFlags BF = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		// iGUI takes no click on an element that is switched off or greyed.
		iGUIElement elNamed = FindElement(strName);
		// An element that is not found does not block the click (null tests false here), so
		// handlers can still be called for a name that has no element.
		if (elNamed && (!elNamed.enabled || elNamed.passive))
		{
			Console.WriteLine("> " + strName + " is " + (elNamed.enabled ? "greyed" : "off") + ", not clicked");
			return;
		}
		List<string> lisCalled = new List<string>();
		// Every handler named NAME plus one of the four endings, public or not, on every GUI code
		// is called, in the order ClickDown, ClickUp, Click, DragEnd, as a full press would.
		foreach (MonoBehaviour mb in GuiCodes())
			foreach (string strEvent in new[] { "_ClickDown", "_ClickUp", "_Click", "_DragEnd" })
			{
				MethodInfo mi = mb.GetType().GetMethod(strName + strEvent, BF);
				if (mi == null) continue;
				ParameterInfo[] ap = mi.GetParameters();
				object[] aArg = new object[ap.Length];
				// A handler with a parameter gets the component of that parameter's type found
				// under the code's object; when there is none, a child GameObject named NAME is
				// made with it, and that child stays for later commands.
				if (ap.Length > 0)
				{
					Transform t = mb.transform.Find(strName);
					Component el = t ? t.GetComponent(ap[0].ParameterType) : null;
					if (!el)
					{
						GameObject go = new GameObject(strName);
						go.transform.SetParent(mb.transform);
						el = go.AddComponent(ap[0].ParameterType);
					}
					// The value is set silently before the call and only on iGUIElement arguments;
					// a value that does not parse throws before any handler runs.
					if (strValue != null && el is iGUIElement ie) ie.setValueSilent(float.Parse(strValue, INV));
					aArg[0] = el;
				}
				// DoNotWrapExceptions lets a handler's own exception type reach the failure line
				// instead of a TargetInvocationException.
				mi.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, aArg, null);
				lisCalled.Add(mb.GetType().Name + "." + mi.Name);
			}
		Console.WriteLine(lisCalled.Count == 0 ? "> no handler for " + strName : "> called " + string.Join(", ", lisCalled));
	}

	static void Show(string strName)
	{
		iGUIElement el = FindElement(strName);
		if (!el)
		{
			Console.WriteLine("> no element " + strName);
			return;
		}
		Console.WriteLine("> " + strName + ": " + el.GetType().Name + " enabled=" + el.enabled + " passive=" + el.passive
			+ " label=\"" + el.label.text + "\" value=" + F(el.value) + " opacity=" + F(el.opacity) + " scale=" + F(el.scale));
	}

	/// <summary>
	/// Up to two decimals, with trailing zeros dropped: 1.5f gives "1.5", 2f gives "2", 0.333f
	/// gives "0.33".
	/// </summary>
	static string F(float f) { return f.ToString("0.##", INV); }

	static void Cars()
	{
		int nCount = 0;
		// RCKit2 and RCar2 carry the same fields but are separate types, hence two loops; RCKit2
		// cars are always listed first.
		foreach (RCKit2 k in UnityEngine.Object.FindObjectsOfType(typeof(RCKit2)) as RCKit2[])
		{
			nCount++;
			Console.WriteLine("> " + Car(k.name, k.g_bPlayerControl, k.transform.position, k.g_nCircle, k.g_nRace_TotalCircle, k.g_nRunStage,
				k.g_nArmorDefend, k.g_nArmorDefendMax)
				+ Items(k.g_nItem_Gun, k.g_nItem_Missile, k.g_nItem_Missile_AIR, k.g_nItem_Missile_ZEUS, k.g_nItem_Mine, k.g_nItem_Speed, k.g_nItem_Shield));
		}
		foreach (RCar2 r in UnityEngine.Object.FindObjectsOfType(typeof(RCar2)) as RCar2[])
		{
			nCount++;
			Console.WriteLine("> " + Car(r.name, r.g_bPlayerControl, r.transform.position, r.g_nCircle, r.g_nRace_TotalCircle, r.g_nRunStage,
				r.g_nArmorDefend, r.g_nArmorDefendMax)
				+ Items(r.g_nItem_Gun, r.g_nItem_Missile, r.g_nItem_Missile_AIR, r.g_nItem_Missile_ZEUS, r.g_nItem_Mine, r.g_nItem_Speed, r.g_nItem_Shield));
		}
		if (nCount == 0) Console.WriteLine("> no cars");
	}

	static string Car(string strName, bool bPlayer, Vector3 v, int nLap, int nLaps, int nStage, int nArmor, int nArmorMax)
	{
		// For example: "car1 (player) pos=(1.5, 0, -3) lap=2/3 stage=1 armour=80/100".
		return strName + (bPlayer ? " (player)" : "") + " pos=(" + F(v.x) + ", " + F(v.y) + ", " + F(v.z) + ") lap=" + nLap + "/" + nLaps
			+ " stage=" + nStage + " armour=" + nArmor + "/" + nArmorMax;
	}

	static string Items(int nGun, int nMissile, int nAir, int nZeus, int nMine, int nSpeed, int nShield)
	{
		return " items gun=" + nGun + " missile=" + nMissile + " air=" + nAir + " zeus=" + nZeus + " mine=" + nMine
			+ " boost=" + nSpeed + " shield=" + nShield;
	}

	// The player's car takes the inputs a touch or tilt would give; its autopilot goes off so they stay.
	static void Drive(float fAccel, float fSteer)
	{
		// Only the first player car that has a controller is driven; RCKit2 is searched first, so
		// when both kinds exist an RCar2 gets no input.
		foreach (RCKit2 k in UnityEngine.Object.FindObjectsOfType(typeof(RCKit2)) as RCKit2[])
			if (k.g_bPlayerControl && k.g_CarCtrl)
			{
				k.g_b_PlayerAutoRun = false;
				k.g_CarCtrl.gC_f_accel = fAccel;
				k.g_CarCtrl.gC_f_steer = fSteer;
				Console.WriteLine("> " + k.name + " accel=" + F(fAccel) + " steer=" + F(fSteer) + " (autopilot off)");
				return;
			}
		foreach (RCar2 r in UnityEngine.Object.FindObjectsOfType(typeof(RCar2)) as RCar2[])
			if (r.g_bPlayerControl && r.g_CarCtrl)
			{
				r.g_b_PlayerAutoRun = false;
				r.g_CarCtrl.motorInput = fAccel;
				// RCar2 takes steering as a wheel angle: STEER 0.5 gives 15 on both front wheels,
				// and STEER -1 gives -30.
				r.g_CarCtrl.FrontLeftWheelCollider.steerAngle = fSteer * 30f;
				r.g_CarCtrl.FrontRightWheelCollider.steerAngle = fSteer * 30f;
				Console.WriteLine("> " + r.name + " accel=" + F(fAccel) + " steer=" + F(fSteer) + " (autopilot off)");
				return;
			}
		Console.WriteLine("> no player car");
	}

	static void Auto()
	{
		// Unlike Drive, this does not need g_CarCtrl, so the autopilot can be switched on for a
		// player car without a controller.
		foreach (RCKit2 k in UnityEngine.Object.FindObjectsOfType(typeof(RCKit2)) as RCKit2[])
			if (k.g_bPlayerControl)
			{
				k.g_b_PlayerAutoRun = true;
				Console.WriteLine("> " + k.name + " autopilot on");
				return;
			}
		foreach (RCar2 r in UnityEngine.Object.FindObjectsOfType(typeof(RCar2)) as RCar2[])
			if (r.g_bPlayerControl)
			{
				r.g_b_PlayerAutoRun = true;
				Console.WriteLine("> " + r.name + " autopilot on");
				return;
			}
		Console.WriteLine("> no player car");
	}
}
