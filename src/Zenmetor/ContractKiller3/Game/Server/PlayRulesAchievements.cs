/*
 * Entry points that update or clear achievement progress in the PlayRules game state. They create
 * AchievementsData on demand when the state has none.
 */
using System;
using Zenmetor.ContractKiller3.Model;
using UnityEngine;

namespace Zenmetor.ContractKiller3.Game.Server
{
	public static class PlayRulesAchievements
	{
		public static void ProcessAchievement(PlayRules rules, AchievementRef.Type achievementType, string achievementData)
		{
			// The first call for a type creates its progress entry; the matching subclass then
			// interprets achievementData.
			var progress = GetAchievementsData(rules).GetOrCreateProgress(achievementType);
			progress.Update(achievementData);
		}

		public static void ResetAchievements(PlayRules rules)
		{
			var achievementsData = GetAchievementsData(rules);
			achievementsData.ResetAll();
		}
		
		static AchievementsData GetAchievementsData(PlayRules rules)
		{
			if (rules.gameState.AchievementsData == null)
			{
				rules.gameState.AchievementsData = new AchievementsData();
			}
			return rules.gameState.AchievementsData;
		}
	}
}
