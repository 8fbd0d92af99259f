// Stand-in for AGlucnJson (vendor's Android Java bridge tools): JSON text to Hashtable / ArrayList / string / double / bool / null, as MiniJSON; null when the text is not JSON.
using System;
using System.Collections;
using System.Globalization;
using System.Text;

public static class AGlucnJson
{
	public static object jsonDecode(string json)
	{
		if (json == null)
		{
			return null;
		}
		int i = json.Length > 0 && json[0] == '\uFEFF' ? 1 : 0;
		try
		{
			object value = ParseValue(json, ref i);
			SkipSpace(json, ref i);
			return i == json.Length ? value : null;
		}
		catch (FormatException)
		{
			return null;
		}
	}

	static object ParseValue(string s, ref int i)
	{
		SkipSpace(s, ref i);
		if (i >= s.Length)
		{
			throw new FormatException();
		}
		char c = s[i];
		if (c == '{')
		{
			Hashtable table = new Hashtable();
			i++;
			SkipSpace(s, ref i);
			if (i < s.Length && s[i] == '}')
			{
				i++;
				return table;
			}
			while (true)
			{
				SkipSpace(s, ref i);
				string key = ParseString(s, ref i);
				SkipSpace(s, ref i);
				Expect(s, ref i, ':');
				table[key] = ParseValue(s, ref i);
				SkipSpace(s, ref i);
				if (i < s.Length && s[i] == ',')
				{
					i++;
					continue;
				}
				Expect(s, ref i, '}');
				return table;
			}
		}
		if (c == '[')
		{
			ArrayList list = new ArrayList();
			i++;
			SkipSpace(s, ref i);
			if (i < s.Length && s[i] == ']')
			{
				i++;
				return list;
			}
			while (true)
			{
				list.Add(ParseValue(s, ref i));
				SkipSpace(s, ref i);
				if (i < s.Length && s[i] == ',')
				{
					i++;
					continue;
				}
				Expect(s, ref i, ']');
				return list;
			}
		}
		if (c == '"')
		{
			return ParseString(s, ref i);
		}
		if (Word(s, ref i, "true"))
		{
			return true;
		}
		if (Word(s, ref i, "false"))
		{
			return false;
		}
		if (Word(s, ref i, "null"))
		{
			return null;
		}
		int start = i;
		while (i < s.Length && "+-0123456789.eE".IndexOf(s[i]) >= 0)
		{
			i++;
		}
		double number;
		if (i == start || !double.TryParse(s.Substring(start, i - start), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
		{
			throw new FormatException();
		}
		return number;
	}

	static string ParseString(string s, ref int i)
	{
		Expect(s, ref i, '"');
		StringBuilder sb = new StringBuilder();
		while (i < s.Length)
		{
			char c = s[i++];
			if (c == '"')
			{
				return sb.ToString();
			}
			if (c != '\\')
			{
				sb.Append(c);
				continue;
			}
			if (i >= s.Length)
			{
				break;
			}
			c = s[i++];
			switch (c)
			{
				case 'b': sb.Append('\b'); break;
				case 'f': sb.Append('\f'); break;
				case 'n': sb.Append('\n'); break;
				case 'r': sb.Append('\r'); break;
				case 't': sb.Append('\t'); break;
				case 'u':
					if (i + 4 > s.Length)
					{
						throw new FormatException();
					}
					sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber));
					i += 4;
					break;
				default: sb.Append(c); break;
			}
		}
		throw new FormatException();
	}

	static bool Word(string s, ref int i, string word)
	{
		if (string.CompareOrdinal(s, i, word, 0, word.Length) == 0)
		{
			i += word.Length;
			return true;
		}
		return false;
	}

	static void Expect(string s, ref int i, char c)
	{
		if (i >= s.Length || s[i] != c)
		{
			throw new FormatException();
		}
		i++;
	}

	static void SkipSpace(string s, ref int i)
	{
		while (i < s.Length && char.IsWhiteSpace(s[i]))
		{
			i++;
		}
	}
}
