/*
 * Checks how gpic fetches the list of pictures to show, keeps that list with ES2 under SAVE +
 * "GPIC" and SAVE + "GPICVER", and stores the shown pictures as PNG files in
 * Application.persistentDataPath. StartGarage clears gpic's start-up and save flags so that each
 * level load begins as a new process would. StartServer and Stop bring the local GameServer up and
 * down around a start, so any later start has no server and must rely on what was saved.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class GpicTests
{
	const string SAVE = "AORRDX.DAT?tag=";

	// The garage level as the program loads it, with the ad list not yet started in this process.
	static void StartGarage(int nFrames)
	{
		gpic.g_b_InitDone = false;
		gpic.g_b_req_Save = false;
		Levels.Register();
		StandIn.LoadLevelNow(1);
		Play.Frames(nFrames);
	}

	static GameServer StartServer()
	{
		GameServer srv = GameServer.Start(0);
		Environment.SetEnvironmentVariable("WWW_SERVER", srv.Url);
		return srv;
	}

	static void Stop(GameServer srv)
	{
		srv.Stop();
		Environment.SetEnvironmentVariable("WWW_SERVER", null);
	}

	static string Pic(string strName) { return Path.Combine(Application.persistentDataPath, strName + ".png"); }

	[Fact]
	public void First_start_fetches_and_saves_the_list_and_downloads_the_visible_pictures()
	{
		Play.Fresh();
		GameServer srv = StartServer();
		try { StartGarage(5); }
		finally { Stop(srv); }

		Assert.Equal(3, gpic.g_lis_GPData.Count);
		Assert.Equal(3, ES2.Load<int>(SAVE + "GPICVER"));
		string strSaved = ES2.Load<string>(SAVE + "GPIC");
		Assert.Contains("@gp_drift_city@", strSaved);
		Assert.Contains("@https://apps.apple.com/app/id1000000003@", strSaved);
		Assert.Contains("@8@gp_monster_truck@", strSaved);	// saved again once downloaded
		foreach (gpic.clsGPData dat in gpic.g_lis_GPData)
		{
			bool bShown = dat.nVisible == 1;
			// Shown pictures end at status 8 with an 8-pixel-wide texture and a file on disk;
			// hidden ones stay at status 1 with neither.
			Assert.Equal(bShown ? 8 : 1, dat.nStatus);
			Assert.Equal(bShown, File.Exists(Pic(dat.strPicName)));
			Assert.Equal(bShown ? 8 : 0, dat.Tex2D_Pic == null ? 0 : dat.Tex2D_Pic.width);
		}
	}

	[Fact]
	public void Restart_loads_the_saved_list_and_pictures_from_persistentDataPath_without_downloading()
	{
		Play.Fresh();
		GameServer srv = StartServer();
		try { StartGarage(5); }
		finally { Stop(srv); }
		Texture2D texFirst = gpic.g_lis_GPData[0].Tex2D_Pic;

		// Server gone: the list and the pictures can only come from the save folder.
		StartGarage(3);

		Assert.Equal(3, gpic.g_lis_GPData.Count);
		gpic.clsGPData shown = gpic.g_lis_GPData[1];
		Assert.Equal("gp_drift_city", shown.strPicName);
		// Status 18 marks a picture read back from its file, and a new texture object shows it was
		// loaded again rather than kept in memory.
		Assert.Equal(18, shown.nStatus);
		Assert.NotSame(texFirst, gpic.g_lis_GPData[0].Tex2D_Pic);
		Assert.Equal(8, shown.Tex2D_Pic.width);
		Assert.Equal(0, gpic.g_lis_GPData[2].nVisible);
		Assert.Null(gpic.g_lis_GPData[2].Tex2D_Pic);
	}

	[Fact]
	public void A_picture_name_leaving_persistentDataPath_is_neither_read_nor_written()
	{
		Play.Fresh();
		// The save folder is moved into a pd subfolder so that a PNG can sit just outside it,
		// where a name starting with ../ would reach.
		string strPD = Path.Combine(Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH"), "pd");
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", strPD);
		Directory.CreateDirectory(strPD);
		string strOut = Path.Combine(Path.GetDirectoryName(strPD), "outside.png");
		byte[] bytesOut = new Texture2D(3, 5).EncodeToPNG();
		File.WriteAllBytes(strOut, bytesOut);
		// A saved list whose shown picture is named "../outside" (id, visible, pos 0-2, status 8, name, link, store links).
		ES2.Save("0@1@9@20@21@22@8@../outside@http://www.gamestudio.example/app_db/aorrdx/pic/gp_drift_city.png@gp@ios@amz@", SAVE + "GPIC");
		ES2.Save(3, SAVE + "GPICVER");

		GameServer srv = StartServer();
		try { StartGarage(4); }
		finally { Stop(srv); }

		gpic.clsGPData dat = gpic.g_lis_GPData[0];
		Assert.Equal("../outside", dat.strPicName);
		Assert.NotEqual(18, dat.nStatus);	// not loaded from the outside file
		Assert.Equal(8, dat.Tex2D_Pic.width);	// downloaded instead
		// The outside file keeps its bytes and stays the only PNG in its folder, so nothing was
		// written there either.
		Assert.Equal(bytesOut, File.ReadAllBytes(strOut));
		Assert.Single(Directory.GetFiles(Path.GetDirectoryName(strPD), "*.png"));
	}

	[Fact]
	public void Visible_texture_and_store_link_answer_for_a_shown_picture()
	{
		Play.Fresh();
		GameServer srv = StartServer();
		try { StartGarage(5); }
		finally { Stop(srv); }
		gpic.clsGPData drift = gpic.g_lis_GPData[1];

		// Get_b_Visible_ADV(4) and Get_Tex2D_ADV(4) both answer for the drift picture, the list's
		// second entry. Get_b_Visible_ADV(7) answers 0 because its picture is hidden.
		Assert.Equal(1, gpic.Get_b_Visible_ADV(4));
		Assert.Equal(0, gpic.Get_b_Visible_ADV(7));	// its picture is not shown
		Assert.Same(drift.Tex2D_Pic, gpic.Get_Tex2D_ADV(4));
		Assert.NotNull(drift.Tex2D_Pic);

		int nPlatform = XML_DB.g_n_PlatformID;
		try
		{
			// Platforms 0, 2 and 4 open the GP, IOS and AMZ links in that order; the finally block
			// restores the platform value.
			foreach (int n in new[] { 0, 2, 4 })
			{
				XML_DB.g_n_PlatformID = n;
				gpic.OpenURL_ADV(4, XML_DB.g_n_PlatformID);
			}
		}
		finally { XML_DB.g_n_PlatformID = nPlatform; }
		Assert.Equal(new[] { drift.strLNK_GP, drift.strLNK_IOS, drift.strLNK_AMZ }, StandIn.OpenedURLs);
		Assert.Equal("https://apps.apple.com/app/id1000000002", StandIn.OpenedURLs[1]);
	}
}
