// The maker's language helpers: null-safe event invocation, joining, abbreviations, weighted draws.
using System;
using System.Collections.Generic;
using System.Text;

public static class LangUtils
{
	public static void InvokeEvent(this Action action)
	{
		if (action != null)
		{
			action();
		}
	}

	public static void InvokeEvent<T>(this Action<T> action, T arg)
	{
		if (action != null)
		{
			action(arg);
		}
	}

	public static void InvokeEvent<T1, T2>(this Action<T1, T2> action, T1 arg1, T2 arg2)
	{
		if (action != null)
		{
			action(arg1, arg2);
		}
	}

	public static void InvokeEvent<T1, T2, T3, T4>(this Action<T1, T2, T3, T4> action, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
	{
		if (action != null)
		{
			action(arg1, arg2, arg3, arg4);
		}
	}

	public static string JoinToString<T>(this IEnumerable<T> items, Func<T, string> format, string separator)
	{
		var sb = new StringBuilder();
		bool first = true;
		foreach (T item in items)
		{
			if (!first)
			{
				sb.Append(separator);
			}
			first = false;
			sb.Append(format(item));
		}
		return sb.ToString();
	}

	// the upper-cased first letter of every word
	public static string AsAbbreviature(string text)
	{
		var sb = new StringBuilder();
		bool wordStart = true;
		foreach (char c in text ?? string.Empty)
		{
			if (char.IsLetterOrDigit(c) && wordStart)
			{
				sb.Append(char.ToUpperInvariant(c));
			}
			wordStart = !char.IsLetterOrDigit(c);
		}
		return sb.ToString();
	}

	public static TKey GetRandomByWeights<TKey, TWeight>(Dictionary<TKey, TWeight> weights) where TWeight : IConvertible
	{
		double total = 0;
		foreach (var pair in weights)
		{
			total += pair.Value.ToDouble(null);
		}
		double roll = UnityEngine.Random.value * total;
		TKey last = default(TKey);
		foreach (var pair in weights)
		{
			last = pair.Key;
			roll -= pair.Value.ToDouble(null);
			if (roll < 0)
			{
				break;
			}
		}
		return last;
	}
}
