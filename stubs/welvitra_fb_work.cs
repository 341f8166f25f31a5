// Stand-in for the game's Facebook wrapper (welvitra_fb_work, also used as cdo_fb_work): no network; calls are only recorded.
using System.Collections.Generic;

public static class welvitra_fb_work
{
	public static string g_str_User_ID = "";
	public static int g_n_storypost;
	public static int g_n_imagepost;
	public static int g_n_imagepostfail;
	public static int g_n_loginFail;
	public static List<string> g_lis_Asked = new List<string>();

	public static void Act_LoadUserData() { g_lis_Asked.Add("LoadUserData"); }
	public static void Act_Logout() { g_lis_Asked.Add("Logout"); }
	public static bool Act_Check_Valid_ID() { return !string.IsNullOrEmpty(g_str_User_ID); }
	public static string Act_Get_ID() { return g_str_User_ID; }
	public static void Act_PostImage(byte[] bytes) { g_lis_Asked.Add("PostImage " + bytes.Length); }
}
