// Stand-in for zenmetor.Gluon.EntityType (vendor's Gluon server SDK): owner kind of leaderboard entries.
namespace zenmetor.Gluon
{
	public enum EntityType
	{
		PLAYER
	}
}
