/*
 * Counts only the enemies on the given frontline of the owning room.
 */
using UnityEngine;

namespace SS
{
	public class Condition_UnitsCountOnFrontline : Condition_UnitsCount
	{
		public int Frontline;
		
		protected override int GetUnitsCount()
		{
			return Room.FrontlineController.EnemiesCountOnFrontline(Frontline);
		}
	}
}
