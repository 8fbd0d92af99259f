// Stand-in for XMLNode (XMLParser library): an element as a table; paths like "a>0>b" step through child lists (by tag) and their items (by index).
using System.Collections;

public class XMLNode : Hashtable
{
	public XMLNodeList GetNodeList(string path)
	{
		return Walk(path) as XMLNodeList;
	}

	public string GetValue(string path)
	{
		return Walk(path) as string;
	}

	object Walk(string path)
	{
		object current = this;
		foreach (string step in path.Split('>'))
		{
			if (current is XMLNodeList)
			{
				XMLNodeList list = (XMLNodeList)current;
				int index;
				if (!int.TryParse(step, out index) || index < 0 || index >= list.Count)
				{
					return null;
				}
				current = list[index];
			}
			else if (current is XMLNode)
			{
				current = ((XMLNode)current)[step];
			}
			else
			{
				return null;
			}
		}
		return current;
	}
}
