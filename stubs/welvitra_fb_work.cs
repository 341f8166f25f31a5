// Stand-in for the game's Facebook wrapper (welvitra_fb_work, also used as cdo_fb_work): Act_LoadUserData signs in the account that the
// environment variable FB_USER_ID names (a local one when unset); a story or picture post answers posted when signed in, login failed otherwise.
using System;

public static class welvitra_fb_work
{
	public static string g_str_User_ID = "";
	public static int g_n_storypost;
	public static int g_n_imagepost;
	public static int g_n_imagepostfail;
	public static int g_n_loginFail;

	public static void Act_LoadUserData()
	{
		g_str_User_ID = Environment.GetEnvironmentVariable("FB_USER_ID");
		if (string.IsNullOrEmpty(g_str_User_ID)) g_str_User_ID = "local";
	}
	public static void Act_Logout() { g_str_User_ID = ""; }
	public static bool Act_Check_Valid_ID() { return !string.IsNullOrEmpty(g_str_User_ID); }
	public static string Act_Get_ID() { return g_str_User_ID; }
	public static void Act_PostStory() { if (Act_Check_Valid_ID()) g_n_storypost = 1; else g_n_loginFail = 1; }
	public static void Act_PostImage(byte[] bytes) { if (Act_Check_Valid_ID()) g_n_imagepost = 1; else g_n_loginFail = 1; }
}
