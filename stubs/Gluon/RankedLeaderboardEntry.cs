// Stand-in for zenmetor.Gluon.RankedLeaderboardEntry (vendor's Gluon server SDK): one ranked leaderboard row.
namespace zenmetor.Gluon
{
	public class RankedLeaderboardEntry
	{
		public string ownerId;
		public long value;
		public long entryValueRank;
		public string extraInfo;
	}
}
