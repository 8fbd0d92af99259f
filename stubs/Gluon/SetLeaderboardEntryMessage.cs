// Stand-in for zenmetor.Gluon.SetLeaderboardEntryMessage (vendor's Gluon server SDK): the request's outcome.
namespace zenmetor.Gluon
{
	public class SetLeaderboardEntryMessage : Message
	{
	}
}
