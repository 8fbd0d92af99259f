using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
	// The China build's game notices (announcements from the operator's address, fetched at boot) shown on the
	// landing's notice button and once per session at start.
	public class NoticeManager
	{
		public class Notice
		{
			public string Title;
			public string Text;
		}

		private static NoticeManager _instance;

		public static NoticeManager Instance
		{
			get
			{
				if (_instance == null)
					_instance = new NoticeManager();
				return _instance;
			}
		}

		public readonly List<Notice> Notices = new List<Notice>();

		// {"Notice":{"1":{"Title":..., "Text":...}, ...}}
		public void OnNoticesDownloaded(WWW www)
		{
			Notices.Clear();
			try
			{
				Hashtable notices = (AGlucnJson.jsonDecode(www.text) as Hashtable)["Notice"] as Hashtable;
				for (int i = 0; i < notices.Count; i++)
				{
					Hashtable item = (Hashtable)notices[(i + 1).ToString()];
					Notices.Add(new Notice { Title = item["Title"] as string, Text = item["Text"] as string });
				}
			}
			catch (System.Exception ex)
			{
				Debug.LogError(ex.ToString());
				Notices.Clear();
			}
		}
	}
}
