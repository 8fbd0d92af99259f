// Stand-in for the leaderboard query answer of the vendor's Gluon server SDK (zenmetor.Gluon).
using System.Collections.Generic;

namespace zenmetor.Gluon
{
	public class GetLeaderboardEntriesResponse
	{
		public List<RankedLeaderboardEntry> entries = new List<RankedLeaderboardEntry>();
	}
}
