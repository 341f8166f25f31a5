using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the stand-in engine afresh, with its own save folder.
static class Play
{
	public static void Fresh()
	{
		string strDir = Path.Combine(Path.GetTempPath(), "cartests", Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", strDir);
		StandIn.Reset();
		XML_DB.g_bLoad_Done = false;
		gDat_Battle.g_bLoad_Done = false;
	}

	public static void Frames(int n)
	{
		for (int i = 0; i < n; i++) StandIn.Frame();
	}
}
