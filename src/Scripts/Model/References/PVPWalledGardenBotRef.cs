using System.Collections.Generic;

namespace Zenmetor.ContractKiller3.Model
{
	public class PVPWalledGardenBotRef : MissionRef
	{
		public int order;
		public int level;
		public int VP;
		public int power;
		public string unit_set_id;
		public string room_set_id;
		public List<string> names = new List<string>();
	}
}
