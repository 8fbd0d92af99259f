using System.Collections.Generic;

namespace Zenmetor.ContractKiller3.Model
{
	public class MissionsSetRef : EntityRef
	{
		public List<MissionRef> missions = new List<MissionRef>();

		public override void CacheReference(IReference iReference)
		{
			base.CacheReference(iReference);
			missions = iReference.GetAll<MissionRef>().FindAll(m => m.missions_set_id == id);
			missions.Sort((a, b) => a.mission_number.CompareTo(b.mission_number));
		}
	}
}
