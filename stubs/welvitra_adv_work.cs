// Stand-in for the game's ad wrapper (welvitra_adv_work, also used as cdo_adv_work): no ads; calls are only recorded.
using System.Collections.Generic;

public static class welvitra_adv_work
{
	public static int g_n_InterLeaveApp;
	public static int g_n_InterPresentScreen;
	public static int g_n_BannerLeaveApp;
	public static long g_l_time_app_pause;
	public static long g_l_time_app_resume;
	public static float g_f_Time2ReloadInterAdv;
	public static List<string> g_lis_Asked = new List<string>();

	public static void Act_Show_Banner() { g_lis_Asked.Add("Show_Banner"); }
	public static void Act_Hide_Banner() { g_lis_Asked.Add("Hide_Banner"); }
	public static void Act_Start_InterAd() { g_lis_Asked.Add("Start_InterAd"); }
	public static void Act_Show_InterAd() { g_lis_Asked.Add("Show_InterAd"); }
}
