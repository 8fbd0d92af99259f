// The maker's time helpers for the China build's daily activities: times written as "y,M,d[,H,m,s]".
using System;

public static class TimeUtils
{
	public static bool IsAfterExpireTime1(DateTime now, DateTime expireTime)
	{
		return now > expireTime;
	}

	public static bool IsBetweenTime(DateTime now, string start, string end)
	{
		return IsBetweenTime(now, ConvertFromStringWithSplit(start, ","), ConvertFromStringWithSplit(end, ","));
	}

	public static bool IsBetweenTime(DateTime now, DateTime start, DateTime end)
	{
		return now >= start && now <= end;
	}

	public static DateTime ConvertFromStringWithSplit(string text, string separator)
	{
		string[] parts = text.Split(new string[] { separator }, StringSplitOptions.None);
		var v = new int[6];
		for (int i = 0; i < v.Length && i < parts.Length; i++)
		{
			v[i] = int.Parse(parts[i].Trim());
		}
		return new DateTime(v[0], v[1], v[2], v[3], v[4], v[5]);
	}
}
