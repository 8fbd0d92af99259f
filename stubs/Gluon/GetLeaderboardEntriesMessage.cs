// Stand-in for zenmetor.Gluon.GetLeaderboardEntriesMessage (vendor's Gluon server SDK): a leaderboard query's outcome.
namespace zenmetor.Gluon
{
	public class GetLeaderboardEntriesMessage : Message
	{
		public GetLeaderboardEntriesResponse response;
	}
}
