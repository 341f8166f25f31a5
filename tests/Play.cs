using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the stand-in engine and the ad and Facebook wrappers afresh, with its own save folder.
static class Play
{
	public static void Fresh()
	{
		string strDir = Path.Combine(Path.GetTempPath(), "cartests", Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", strDir);
		StandIn.Reset();
		XML_DB.g_bLoad_Done = false;
		gDat_Battle.g_bLoad_Done = false;
		welvitra_adv_work.Reset();
		welvitra_fb_work.Act_Logout();
		welvitra_fb_work.g_n_storypost = welvitra_fb_work.g_n_imagepost = welvitra_fb_work.g_n_imagepostfail = welvitra_fb_work.g_n_loginFail = 0;
	}

	public static void Frames(int n)
	{
		for (int i = 0; i < n; i++) StandIn.Frame();
	}
}
