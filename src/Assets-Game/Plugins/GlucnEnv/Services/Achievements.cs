using System.Collections.Generic;
using UnityEngine;
using Zenmetor.ContractKiller3.Model;

namespace Services
{
	// Collects achievement progress events and hands them to Play (and the server) on Flush.
	public class Achievements : Service
	{
		private readonly List<KeyValuePair<AchievementRef.Type, string>> _pending = new List<KeyValuePair<AchievementRef.Type, string>>();

		public void Process(AchievementRef.Type type, string data)
		{
			_pending.Add(new KeyValuePair<AchievementRef.Type, string>(type, data));
		}

		public void Flush()
		{
			if (!Env.flags.Has(EnvFlags.PlayStateLoaded))
				return;
			KeyValuePair<AchievementRef.Type, string>[] pending = _pending.ToArray();
			_pending.Clear();
			foreach (KeyValuePair<AchievementRef.Type, string> item in pending)
				Env.play.ProcessAchievement(item.Key, item.Value);
		}

		// There is no platform achievements UI on this build.
		public void ShowAchievements()
		{
			Debug.Log("Achievements: no achievements UI on this platform");
		}
	}
}
