// Stand-in for AGlucnTools.UDID (vendor's Android Java bridge tools): a device id made once and kept in PlayerPrefs.
using System;
using UnityEngine;

public static partial class AGlucnTools
{
	public static class UDID
	{
		const string KEY = "AGlucnTools.UDID";

		public static string Gen()
		{
			string id = PlayerPrefs.GetString(KEY, string.Empty);
			if (id.Length == 0)
			{
				id = Guid.NewGuid().ToString("N");
				PlayerPrefs.SetString(KEY, id);
				PlayerPrefs.Save();
			}
			return id;
		}
	}
}
