// Stand-in for Easy Save 2 (ES2): tagged values kept in small text files under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

public static class ES2
{
	public static void Save<T>(T param, string identifier)
	{
		string strFile, strTag;
		Split(identifier, out strFile, out strTag);
		Dictionary<string, string> dic = Read(strFile);
		dic[strTag] = Convert.ToString(param, CultureInfo.InvariantCulture) ?? "";
		Write(strFile, dic);
	}

	public static T Load<T>(string identifier)
	{
		string strFile, strTag, strValue;
		Split(identifier, out strFile, out strTag);
		if (!Read(strFile).TryGetValue(strTag, out strValue))
			throw new IOException("ES2: no data for " + identifier);
		// Only types that Convert.ChangeType handles load here, so a Unity type such as Vector3,
		// which Easy Save 2 saves and loads, fails.
		return (T)Convert.ChangeType(strValue, typeof(T), CultureInfo.InvariantCulture);
	}

	public static bool Exists(string identifier)
	{
		string strFile, strTag;
		Split(identifier, out strFile, out strTag);
		if (identifier.IndexOf('?') < 0) return File.Exists(FilePath(strFile));
		return Read(strFile).ContainsKey(strTag);
	}

	// "file?tag=name" or "file" (tag "default").
	static void Split(string identifier, out string strFile, out string strTag)
	{
		int n = identifier.IndexOf('?');
		strFile = n < 0 ? identifier : identifier.Substring(0, n);
		strTag = "default";
		if (n >= 0)
		{
			foreach (string strPart in identifier.Substring(n + 1).Split('&'))
				if (strPart.StartsWith("tag=")) strTag = strPart.Substring(4);
		}
	}

	static string FilePath(string strFile) { return Path.Combine(Application.persistentDataPath, strFile); }

	// One line per tag: escaped tag, a tab, escaped value.
	static Dictionary<string, string> Read(string strFile)
	{
		Dictionary<string, string> dic = new Dictionary<string, string>();
		string strPath = FilePath(strFile);
		if (!File.Exists(strPath)) return dic;
		foreach (string strLine in File.ReadAllLines(strPath, Encoding.UTF8))
		{
			int n = strLine.IndexOf('\t');
			if (n > 0) dic[Unescape(strLine.Substring(0, n))] = Unescape(strLine.Substring(n + 1));
		}
		return dic;
	}

	static void Write(string strFile, Dictionary<string, string> dic)
	{
		string strPath = FilePath(strFile);
		Directory.CreateDirectory(Path.GetDirectoryName(strPath));
		StringBuilder sb = new StringBuilder();
		foreach (KeyValuePair<string, string> kv in dic)
			sb.Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value)).Append('\n');
		File.WriteAllText(strPath, sb.ToString(), new UTF8Encoding(false));
	}

	// Backslash, control characters, surrogates and non-ASCII become \uXXXX, so any string round-trips.
	static string Escape(string s)
	{
		StringBuilder sb = new StringBuilder();
		foreach (char c in s)
		{
			if (c == '\\') sb.Append("\\\\");
			else if (c < 0x20 || c > 0x7e) sb.Append("\\u").Append(((int)c).ToString("x4"));
			else sb.Append(c);
		}
		return sb.ToString();
	}

	static string Unescape(string s)
	{
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < s.Length; i++)
		{
			if (s[i] != '\\' || i + 1 >= s.Length) { sb.Append(s[i]); continue; }
			if (s[i + 1] == 'u' && i + 5 < s.Length)
			{
				sb.Append((char)int.Parse(s.Substring(i + 2, 4), NumberStyles.HexNumber));
				i += 5;
			}
			else { sb.Append(s[i + 1]); i++; }
		}
		return sb.ToString();
	}
}
