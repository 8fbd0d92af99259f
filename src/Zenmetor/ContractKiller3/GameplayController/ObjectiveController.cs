using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3.GameplayController
{
	// Holds the objective of the mission being played, made after the mission's ObjectiveType.
	public static class ObjectiveController
	{
		private static Objective _objective;
		private static MissionDescriptor _mission;

		public static Objective Objective
		{
			get
			{
				MissionDescriptor mission = PrototypeGame.Mission;
				if (_objective == null || _mission != mission)
				{
					_mission = mission;
					_objective = Create(mission == null || mission.IsPVP ? (ObjectiveType?)null : mission.Ref.objective);
				}
				return _objective;
			}
		}

		private static Objective Create(ObjectiveType? type)
		{
			if (type == ObjectiveType.KillAll)
			{
				return new ObjectiveKillAll();
			}
			if (type == ObjectiveType.PlantBomb)
			{
				return new ObjectivePlantBomb();
			}
			if (type == ObjectiveType.DestroyObject)
			{
				return new ObjectiveDestroyObject();
			}
			return new Objective();
		}
	}
}
