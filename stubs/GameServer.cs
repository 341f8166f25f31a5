// Stand-in for the game's web server: gpic.php (ad list + its pictures), dataBackup.php / dataRestore.php, gameInit.php, deviceFileUDID.php, on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml;

public class GameServer
{
	public string Url { get; private set; }
	string g_str_Salt;	// the hash salt the server shares with the game, from its data (salt.txt)

	HttpListener g_Listener;
	Thread g_Thread;
	readonly object g_Lock = new object();
	readonly Dictionary<string, string> g_dic_Backup = new Dictionary<string, string>();	// FBID -> datainfo
	readonly Dictionary<string, int> g_dic_Init = new Dictionary<string, int>();			// UDID -> game inits seen
	readonly Dictionary<string, int> g_dic_UDID = new Dictionary<string, int>();			// file UDID -> identity-mismatch reports seen
	int g_n_GPVer;
	string g_str_GPList;
	readonly HashSet<string> g_set_Pic = new HashSet<string>();
	byte[] g_bytes_Blank;

	public static GameServer Start(int port)
	{
		GameServer srv = new GameServer();
		srv.LoadData(Path.Combine(AppContext.BaseDirectory, "GameServerData"));
		for (int nTry = 0; ; nTry++)
		{
			int nPort = port != 0 ? port : FreePort();
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + nPort + "/");
			try { listener.Start(); }
			catch (HttpListenerException)
			{
				listener.Close();
				if (port != 0 || nTry >= 5) throw;
				continue;
			}
			srv.g_Listener = listener;
			srv.Url = "http://127.0.0.1:" + nPort;
			srv.g_Thread = new Thread(srv.Loop) { IsBackground = true, Name = "GameServer" };
			srv.g_Thread.Start();
			return srv;
		}
	}

	public void Stop()
	{
		try { g_Listener.Stop(); g_Listener.Close(); } catch (Exception) { }
		g_Thread.Join(2000);
	}

	static int FreePort()
	{
		TcpListener tcp = new TcpListener(IPAddress.Loopback, 0);
		tcp.Start();
		try { return ((IPEndPoint)tcp.LocalEndpoint).Port; } finally { tcp.Stop(); }
	}

	void LoadData(string strDir)
	{
		g_bytes_Blank = File.ReadAllBytes(Path.Combine(strDir, "blank.png"));
		g_str_Salt = File.ReadAllText(Path.Combine(strDir, "salt.txt")).Trim();
		XmlDocument doc = new XmlDocument();
		doc.Load(Path.Combine(strDir, "gpic.xml"));
		XmlElement root = doc.DocumentElement;
		g_n_GPVer = int.Parse(root.GetAttribute("Version"));
		foreach (XmlNode node in root.SelectNodes("ADV/PIC_LNK"))
		{
			string strLnk = node.InnerText.Trim();
			g_set_Pic.Add(strLnk.Substring(strLnk.LastIndexOf('/') + 1));
		}
		g_str_GPList = root.OuterXml;	// one line: whitespace is not kept
		if (g_str_GPList.Contains("@")) throw new InvalidDataException("gpic.xml must not contain '@' (gpic splits the reply on it)");
	}

	void Loop()
	{
		while (true)
		{
			HttpListenerContext ctx;
			try { ctx = g_Listener.GetContext(); }
			catch (Exception) { return; }	// stopped
			try { Serve(ctx); }
			catch (Exception) { try { ctx.Response.StatusCode = 500; ctx.Response.Close(); } catch (Exception) { } }
		}
	}

	void Serve(HttpListenerContext ctx)
	{
		string strPath = ctx.Request.Url.AbsolutePath;
		string strName = strPath.Substring(strPath.LastIndexOf('/') + 1);
		NameValueCollection form = HttpUtility.ParseQueryString(ctx.Request.Url.Query);
		if (ctx.Request.HasEntityBody)
			using (StreamReader reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
				form.Add(HttpUtility.ParseQueryString(reader.ReadToEnd()));

		byte[] bytes;
		if (g_set_Pic.Contains(strName))
		{
			bytes = g_bytes_Blank;
			ctx.Response.ContentType = "image/png";
		}
		else
		{
			string strText;
			lock (g_Lock) strText = Answer(strName.ToLowerInvariant(), form);
			if (strText == null) { ctx.Response.StatusCode = 404; strText = "not found: " + strPath; }
			bytes = Encoding.UTF8.GetBytes(strText);
			ctx.Response.ContentType = "text/plain; charset=utf-8";
		}
		ctx.Response.ContentLength64 = bytes.Length;
		ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
		ctx.Response.Close();
	}

	string Answer(string strName, NameValueCollection form)
	{
		switch (strName)
		{
		case "gpic.php":
		{
			int nVer;
			if (!int.TryParse(form["VerID"], out nVer)) return "ERR_VerID";
			return nVer < g_n_GPVer ? "NEWGP_" + g_n_GPVer + "@" + g_str_GPList : "NOGP_" + g_n_GPVer;
		}
		case "databackup.php":
		{
			string strID = form["FBID"], strData = form["datainfo"];
			if (string.IsNullOrEmpty(strID) || strData == null) return "100F";
			if (!HashOK(form["hash"], strID + strData)) return "101F";
			if (strData.Contains("%")) return "102F";	// dataRestore splits on '%'
			bool bOld = g_dic_Backup.ContainsKey(strID);
			g_dic_Backup[strID] = strData;
			return bOld ? "001P" : "000P";
		}
		case "datarestore.php":
		{
			string strID = form["FBID"], strData;
			if (string.IsNullOrEmpty(strID) || !HashOK(form["hash"], strID)) return "Done2%" + strID + "%";
			if (!g_dic_Backup.TryGetValue(strID, out strData)) return "Done1%" + strID + "%";
			return "Done0%" + strID + "%" + strData;
		}
		case "gameinit.php":
		{
			string strUDID = form["UDID"];
			if (string.IsNullOrEmpty(strUDID) || !HashOK(form["hash"], strUDID)) return "ERR_hash";
			return "OK%" + Count(g_dic_Init, strUDID) + "%" + strUDID + "%" + form["platform"] + "%" + form["appVersion"];
		}
		case "devicefileudid.php":
		{
			string strFile = form["fileUDID"], strDevice = form["deviceUDID"];
			if (string.IsNullOrEmpty(strFile) || strDevice == null || !HashOK(form["hash"], strFile + strDevice)) return "ERR_hash";
			return "OK%" + Count(g_dic_UDID, strFile) + "%" + strFile + "%" + strDevice + "%" + form["appVersion"];
		}
		}
		return null;
	}

	static int Count(Dictionary<string, int> dic, string strKey)
	{
		int n;
		dic.TryGetValue(strKey, out n);
		dic[strKey] = ++n;
		return n;
	}

	bool HashOK(string strHash, string strBody)
	{
		return strHash == Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(strBody + g_str_Salt)));
	}
}
