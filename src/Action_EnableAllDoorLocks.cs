/*
 * Turns on every door lock in the room that owns this element.
 */
using System;
using UnityEngine;
using Zenmetor.ContractKiller3.Model;

namespace SS
{
	public class Action_EnableAllDoorLocks : Action
	{
		public override void Perform()
		{
			Room.DoorLocksController.EnableAllLocks();
		}
	}
}
