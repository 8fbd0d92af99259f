// Stand-in for zenmetor.Gluon.MailMessage (vendor's Gluon server SDK): one mail of the player's inbox.
using System;

namespace zenmetor.Gluon
{
	public class MailMessage
	{
		public string id;
		public PlayerInfo fromPlayerInfo;
		public PlayerInfo toPlayerInfo;
		public string subject;
		public string body;
		public bool isRead;
		public DateTime createDate;
	}
}
