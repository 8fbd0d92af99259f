/*
 * True while every door lock in the owning room is destroyed.
 */
using UnityEngine;

namespace SS
{
	public class Condition_AllDoorLocksDestroyed : Condition
	{
		public override bool Succeeded()
		{
			return Room.DoorLocksController.AllLocksDestroyed;
		}
	}
}
