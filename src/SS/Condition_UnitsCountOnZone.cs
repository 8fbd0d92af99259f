/*
 * Counts only the enemies in the given zone of the owning room.
 */
using UnityEngine;

namespace SS
{
	public class Condition_UnitsCountOnZone : Condition_UnitsCount
	{
		public int Zone;
		
		protected override int GetUnitsCount()
		{
			return Room.FrontlineController.EnemiesCountOnZone(Zone);
		}
	}
}
