/*
 * Serializable records of completed missions: a base type that stores the mission id, and a
 * repeatable variant that also stores the completion time.
 */
using System;
using UnityEngine;

namespace Zenmetor.ContractKiller3.Game.Server
{
	[Serializable]
	public class CompletedMissionData
	{
		public CompletedMissionData(string id)
		{
			Id = id;
		}

		public string Id;
	}

	[Serializable]
	public class CompletedRepeatableMissionData : CompletedMissionData
	{
		public CompletedRepeatableMissionData(string id, DateTime completionTime) :base(id)
		{
			CompletionTime = completionTime;
		}

		public DateTime CompletionTime;
	}
}
