// Stand-in for AGlucnDownloadManager (vendor's Android Java bridge tools): downloads through the engine's WWW; the operator's addresses come from the settings CK3_DAILY_ACTIVITIES_URL, CK3_DAILY_ACTIVITIES_EVENT_URL, CK3_DAILY_BONUS_URL and CK3_NOTICE_URL (default none).
using System;
using System.Collections;
using UnityEngine;

public static class AGlucnDownloadManager
{
	public static string DailyActivitiesAddress()
	{
		return Environment.GetEnvironmentVariable("CK3_DAILY_ACTIVITIES_URL") ?? string.Empty;
	}

	public static string DailyBonusAddress()
	{
		return Environment.GetEnvironmentVariable("CK3_DAILY_BONUS_URL") ?? string.Empty;
	}

	public static string NoticeAddress()
	{
		return Environment.GetEnvironmentVariable("CK3_NOTICE_URL") ?? string.Empty;
	}

	public static string DailyActivitiesEventAddress()
	{
		return Environment.GetEnvironmentVariable("CK3_DAILY_ACTIVITIES_EVENT_URL") ?? string.Empty;
	}

	public static IEnumerator Download(string url, Action<WWW> onDownloaded)
	{
		if (string.IsNullOrEmpty(url))
		{
			Debug.Log("[AGlucnDownloadManager] no address to download from");
			yield break;
		}
		WWW www = new WWW(url);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.LogWarning("[AGlucnDownloadManager] " + url + ": " + www.error);
			yield break;
		}
		onDownloaded(www);
	}
}
