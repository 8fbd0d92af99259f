using System.Collections.Generic;

namespace Zenmetor.ContractKiller3.Model
{
	public class OneTimeOfferRef : EntityRef
	{
		public string store_item_id;
		public string mission_id;
		public string lid;
		public string lid_title;
		public MonetizationType HasMonetized;
		public List<MissionResultType> MissionResultTypes = new List<MissionResultType>();
		public List<string> owns_guns_some = new List<string>();
		public List<string> owns_guns_all = new List<string>();
		public List<string> not_owns_guns_some = new List<string>();
		public List<string> not_owns_guns_all = new List<string>();

		public string Get_store_item_id()
		{
			return GetOverrideOrDefault("store_item_id", store_item_id);
		}

		public string Get_mission_id()
		{
			return GetOverrideOrDefault("mission_id", mission_id);
		}

		public string Get_lid()
		{
			return GetOverrideOrDefault("lid", lid);
		}

		public List<string> Get_owns_guns_some()
		{
			return GetOverrideOrDefault("owns_guns_some", owns_guns_some);
		}

		public List<string> Get_owns_guns_all()
		{
			return GetOverrideOrDefault("owns_guns_all", owns_guns_all);
		}

		public List<string> Get_not_owns_guns_some()
		{
			return GetOverrideOrDefault("not_owns_guns_some", not_owns_guns_some);
		}

		public List<string> Get_not_owns_guns_all()
		{
			return GetOverrideOrDefault("not_owns_guns_all", not_owns_guns_all);
		}
	}
}
