// Stand-in for AGlucnUtils (vendor's Android Java bridge tools): custom data kept in PlayerPrefs, the channel's string table (absent here: a key reads as itself), object removal.
using UnityEngine;

public static class AGlucnUtils
{
	const string PREFIX = "AGlucnUtils.";

	public static string GetCustomData(string key)
	{
		return PlayerPrefs.HasKey(PREFIX + key) ? PlayerPrefs.GetString(PREFIX + key) : null;
	}

	public static void SaveCustomData(string key, string value)
	{
		PlayerPrefs.SetString(PREFIX + key, value);
		PlayerPrefs.Save();
	}

	public static string GetString(string key)
	{
		return key;
	}

	public static void TryDestroyObject(Transform parent, string path)
	{
		Transform t = parent != null ? parent.Find(path) : null;
		if (t != null)
		{
			Object.Destroy(t.gameObject);
		}
	}
}
