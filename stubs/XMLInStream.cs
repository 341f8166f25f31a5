// Stand-in for the XMLInStream reader (XML parser asset) over System.Xml: List / Attribute / Content.
using System;
using System.Globalization;
using System.Xml;

public class XMLInStream
{
	public delegate void ListCallback(XMLInStream stream);

	XmlElement m_node;
	bool m_bTop;

	// The text is wrapped in a synthetic element, so a document root or several top-level elements both work.
	public XMLInStream(string xml)
	{
		XmlDocument doc = new XmlDocument();
		string s = xml.Trim();
		if (s.StartsWith("<?xml"))
		{
			int n = s.IndexOf("?>");
			s = n < 0 ? "" : s.Substring(n + 2);
		}
		doc.LoadXml("<XMLInStream_Top>" + s + "</XMLInStream_Top>");
		m_node = doc.DocumentElement;
		m_bTop = true;
	}

	XMLInStream(XmlElement node) { m_node = node; }

	// Children named tag of the current element; at top level, of the document root when the root is not itself such an element.
	public XMLInStream List(string tag, ListCallback callback)
	{
		XmlElement parent = m_node;
		if (m_bTop && Children(m_node, tag) == 0)
		{
			foreach (XmlNode n in m_node.ChildNodes)
				if (n is XmlElement && Children((XmlElement)n, tag) > 0) { parent = (XmlElement)n; break; }
		}
		foreach (XmlNode n in parent.ChildNodes)
			if (n is XmlElement && n.Name == tag) callback(new XMLInStream((XmlElement)n));
		return this;
	}

	static int Children(XmlElement e, string tag)
	{
		int nCount = 0;
		foreach (XmlNode n in e.ChildNodes)
			if (n is XmlElement && n.Name == tag) nCount++;
		return nCount;
	}

	string Attr(string name) { return m_node.HasAttribute(name) ? m_node.GetAttribute(name) : null; }

	string Child(string tag)
	{
		foreach (XmlNode n in m_node.ChildNodes)
			if (n is XmlElement && n.Name == tag) return n.InnerText;
		return null;
	}

	static int ToInt(string s)
	{
		int n;
		if (s != null && int.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out n)) return n;
		float f;
		if (s != null && float.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return (int)f;
		return 0;
	}

	static float ToFloat(string s)
	{
		float f;
		if (s != null && float.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return f;
		return 0f;
	}

	public XMLInStream Attribute(string name, out int value) { value = ToInt(Attr(name)); return this; }
	public XMLInStream Attribute(string name, out float value) { value = ToFloat(Attr(name)); return this; }
	public XMLInStream Attribute(string name, out string value) { value = Attr(name) ?? ""; return this; }
	public XMLInStream Content(string tag, out int value) { value = ToInt(Child(tag)); return this; }
	public XMLInStream Content(string tag, out string value) { value = Child(tag) ?? ""; return this; }
}
