// Stand-in for the Unity engine (UnityEngine): WWW and WWWForm, synchronous; http(s) requests go to the server named by WWW_SERVER.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class WWWForm
	{
		internal List<KeyValuePair<string, string>> m_lisField = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { m_lisField.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	public class WWW
	{
		static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		public byte[] bytes { get; private set; } = new byte[0];
		public string error { get; private set; }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form)
		{
			try
			{
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					string strPath = url.Substring(7);
					if (strPath.Length > 2 && strPath[0] == '/' && strPath[2] == ':') strPath = strPath.Substring(1);
					while (strPath.StartsWith("//")) strPath = strPath.Substring(1);
					if (File.Exists(strPath)) bytes = File.ReadAllBytes(strPath);
					else error = "Couldn't open file " + strPath;
				}
				else if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
				{
					string strServer = Environment.GetEnvironmentVariable("WWW_SERVER");
					if (string.IsNullOrEmpty(strServer)) { error = "WWW_SERVER not set"; return; }
					// The URL's own scheme and host are dropped: only its path and query go onto
					// the WWW_SERVER base, so every http(s) URL reaches that one server, unlike
					// Unity, which contacts the host named in the URL.
					HttpRequestMessage req = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, strServer.TrimEnd('/') + new Uri(url).PathAndQuery);
					if (form != null) req.Content = new FormUrlEncodedContent(form.m_lisField);
					using (HttpResponseMessage res = s_client.Send(req))
					using (MemoryStream ms = new MemoryStream())
					{
						res.Content.ReadAsStream().CopyTo(ms);
						bytes = ms.ToArray();
						if (!res.IsSuccessStatusCode) error = (int)res.StatusCode + " " + res.ReasonPhrase;
					}
				}
				else error = "Unsupported URL " + url;
			}
			catch (Exception e) { error = e.Message; }
		}

		public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(bytes); }
	}
}
