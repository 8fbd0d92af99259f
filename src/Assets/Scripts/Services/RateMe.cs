/*
 * Opens the rate-me dialog at most once per session. It opens only after a completed mission, when
 * the player has not rated or declined, and when the last played mission's reference sets
 * rate_me_trigger.
 */
using Zenmetor.ContractKiller3.Model;
using Zenmetor.ContractKiller3;

namespace Services
{
	public class RateMe : Service
	{
		public RateMe() {}

		public void TryToShow()
		{
			if(Env.play.rules.gameState.RatedOrDenied)
			{
				return;
			}
			if(!Env.staticData.LastMissionCompleted)
			{
				return;
			}
			if(Env.staticData.RateMeShowed)
			{
				return;
			}
			MissionRef mission = Env.play.reference.Get<MissionRef>( Env.play.rules.gameState.LastPlayedMissionID);
			if (!mission.rate_me_trigger)
			{
				return;
			}
			RateMeDialog.Create();
			Env.staticData.RateMeShowed = true;
		}
	} //end class
} //end namespace
