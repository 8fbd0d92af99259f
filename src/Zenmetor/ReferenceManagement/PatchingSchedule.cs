using System.Collections.Generic;

namespace Zenmetor.ReferenceManagement
{
	public class PatchingSchedule
	{
		public List<Patch> patches = new List<Patch>();
	}
}
