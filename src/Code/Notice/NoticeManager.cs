using System.Collections.Generic;

namespace Zenmetor.ContractKiller3
{
	// The China build's game notices (announcements from the operator's online service) shown on the
	// landing's notice button and once per session at start. Nothing fills them without a connection.
	public class NoticeManager
	{
		public class Notice
		{
			public string Title;
			public string Text;
		}

		private static NoticeManager _instance;

		public static NoticeManager Instance
		{
			get
			{
				if (_instance == null)
					_instance = new NoticeManager();
				return _instance;
			}
		}

		public readonly List<Notice> Notices = new List<Notice>();
	}
}
