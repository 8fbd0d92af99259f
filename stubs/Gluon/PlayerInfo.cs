// Stand-in for zenmetor.Gluon.PlayerInfo (vendor's Gluon server SDK): a player's id and nickname.
namespace zenmetor.Gluon
{
	public class PlayerInfo
	{
		public string playerId;
		public string nickName;

		public PlayerInfo(string playerId, string nickName)
		{
			this.playerId = playerId;
			this.nickName = nickName;
		}
	}
}
