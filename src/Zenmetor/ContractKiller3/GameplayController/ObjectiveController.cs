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
				// The finished mission's objective stays for the result dialog after PrototypeGame.Mission is cleared.
				MissionDescriptor mission = PrototypeGame.Mission;
				if (_objective == null || (mission != null && _mission != mission))
				{
					_mission = mission;
					_objective = Create(mission == null || mission.IsPVP ? (ObjectiveType?)null : mission.Ref.objective);
					_objective.Type = mission == null || mission.IsPVP ? (ObjectiveType?)null : mission.Ref.objective;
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
				int count;
				ObjectivePlantBomb plantBomb = new ObjectivePlantBomb();
				plantBomb.BombsRequired = int.TryParse(PrototypeGame.Mission.Ref.objective_parameter, out count) && count > 0 ? count : 1;
				return plantBomb;
			}
			if (type == ObjectiveType.DestroyObject)
			{
				return new ObjectiveDestroyObject();
			}
			return new Objective();
		}
	}
}
