// Stand-in for zenmetor.Gluon.LeaderboardEntry (vendor's Gluon server SDK): a score to submit.
namespace zenmetor.Gluon
{
	public class LeaderboardEntry
	{
		public string leaderboardId;
		public string ownerId;
		public long value;

		public LeaderboardEntry(string leaderboardId, string ownerId, long value)
		{
			this.leaderboardId = leaderboardId;
			this.ownerId = ownerId;
			this.value = value;
		}
	}
}
