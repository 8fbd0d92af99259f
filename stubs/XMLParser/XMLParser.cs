// Stand-in for XMLParser (XMLParser library): parses XML text (System.Xml) into XMLNode tables: "@name" = attribute, "_text" = text, child tag = XMLNodeList of its elements.
using System.Xml;

public class XMLParser
{
	public XMLNode Parse(string content)
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(content.TrimStart('\uFEFF'));
		XMLNode root = new XMLNode();
		Add(root, doc.DocumentElement);
		return root;
	}

	static void Add(XMLNode parent, XmlElement element)
	{
		XMLNode node = new XMLNode();
		foreach (XmlAttribute a in element.Attributes)
		{
			node["@" + a.Name] = a.Value;
		}
		string text = string.Empty;
		foreach (XmlNode child in element.ChildNodes)
		{
			if (child is XmlElement)
			{
				Add(node, (XmlElement)child);
			}
			else if (child is XmlText || child is XmlCDataSection)
			{
				text += child.Value;
			}
		}
		if (text.Length > 0)
		{
			node["_text"] = text;
		}
		XMLNodeList list = parent[element.Name] as XMLNodeList;
		if (list == null)
		{
			list = new XMLNodeList();
			parent[element.Name] = list;
		}
		list.Add(node);
	}
}
