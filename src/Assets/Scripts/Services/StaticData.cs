/*
 * Holds per-session flags and values that other services share, such as whether the rate-me dialog
 * was shown; StartUp and Restart both reset them through Init.
 */
using System;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Model;

namespace Services
{
	public class StaticData : Service
	{
		public bool LastMissionCompleted;
		public bool MapChangesShowed;
		public bool RateMeShowed;
		public bool NewAttackBattleLogShowed;
		public Type StartScreenType;
		public string OpponentName;
		public int MaxPlayersInLeaderboard;

		public StaticData()
		{
		}

		private void Init()
		{
			LastMissionCompleted = false;
			MapChangesShowed = false;
			StartScreenType = null;
			RateMeShowed = false;
			OpponentName = null;
			NewAttackBattleLogShowed = false;
            // The value is read from reference data, so Env.play.reference must be loaded before
            // StartUp or Restart.
            MaxPlayersInLeaderboard = RefUtils.GetInt( Env.play.reference, "max_leaderboards_entries" );
        }

		public override void StartUp()
		{
			base.StartUp();
			Init();
		}

		public void Restart()
		{
			Init();
		}
	} //end class
} //end namespace
