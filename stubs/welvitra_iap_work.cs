// Stand-in for the game's in-app billing wrapper (welvitra_iap_work): a purchase is only recorded, never completed.
using System.Collections.Generic;

public static class welvitra_iap_work
{
	public static int g_n_complete;
	public static int g_n_post_pass;
	public static int g_n_post_fail;
	public static string g_item_orderID = "";
	public static string g_item_payload = "";
	public static string g_item_purchaseTime = "";
	public static string g_itm_sku = "";
	public static string g_str_server_verify = "";
	public static List<string> g_lis_Asked = new List<string>();

	public static void Act_Purchase(string strSKU) { g_lis_Asked.Add("Purchase " + strSKU); }
}
