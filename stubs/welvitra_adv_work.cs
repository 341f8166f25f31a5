// Stand-in for the game's ad wrapper (welvitra_adv_work, also used as cdo_adv_work): the reload timer runs on the game's time, a shown ad stays
// on screen, and Away reports the app left for the ad on screen and came back, as the ad network's callbacks and the app's pause and resume would.
using System;
using UnityEngine;

public static class welvitra_adv_work
{
	public static int g_n_InterLeaveApp;
	public static int g_n_InterPresentScreen;
	public static int g_n_BannerLeaveApp;
	public static long g_l_time_app_pause;
	public static long g_l_time_app_resume;
	static float s_f_ReloadFrom;
	static bool s_b_Inter, s_b_Banner;

	// Seconds of game time since the ad was (re)loaded; the game sets it back to 0.
	public static float g_f_Time2ReloadInterAdv { get { return Time.time - s_f_ReloadFrom; } set { s_f_ReloadFrom = Time.time - value; } }

	public static void Act_Show_Banner() { s_b_Banner = true; }
	public static void Act_Hide_Banner() { s_b_Banner = false; }
	public static void Act_Start_InterAd() { }
	public static void Act_Show_InterAd() { s_b_Inter = true; g_n_InterPresentScreen = -1; }

	// Host only: the app goes to the background nSec seconds and comes back, as when the user follows the ad on screen.
	public static void Away(long nSec)
	{
		if (s_b_Inter) g_n_InterLeaveApp = 1;
		else if (s_b_Banner) g_n_BannerLeaveApp = 1;
		s_b_Inter = false;
		g_l_time_app_pause = DateTime.Now.Ticks / TimeSpan.TicksPerSecond;
		g_l_time_app_resume = g_l_time_app_pause + nSec;
	}

	// Host only: a new run of the app.
	public static void Reset()
	{
		g_n_InterLeaveApp = g_n_InterPresentScreen = g_n_BannerLeaveApp = 0;
		g_l_time_app_pause = g_l_time_app_resume = 0;
		s_f_ReloadFrom = Time.time;
		s_b_Inter = s_b_Banner = false;
	}
}
