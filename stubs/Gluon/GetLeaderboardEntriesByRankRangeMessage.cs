// Stand-in for zenmetor.Gluon.GetLeaderboardEntriesByRankRangeMessage (vendor's Gluon server SDK): a leaderboard query's outcome.
namespace zenmetor.Gluon
{
	public class GetLeaderboardEntriesByRankRangeMessage : Message
	{
		public GetLeaderboardEntriesResponse response;
	}
}
