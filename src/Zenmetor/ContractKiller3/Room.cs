using System.Collections.Generic;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
	// A room of the mission level: the parent of its player nodes and scripted sequences, and the living units in it.
	public class Room : MonoBehaviour, MessageUnitDied.ISubscriber
	{
		public UnitController UnitController = new UnitController();
		public FrontlineController FrontlineController;
		public RoomDoorLocksController DoorLocksController;

		// Every scripted sequence of the room has fired and no enemy is left.
		public bool IsCleared
		{
			get { return UnitController.Units.Count == 0 && GetComponentsInChildren<SS.Sequence>().Length == 0; }
		}

		private void Awake()
		{
			FrontlineController = new FrontlineController(UnitController);
			GameMessenger.Get<MessageUnitDied>().Subscribe(this);
		}

		private void OnDestroy()
		{
			GameMessenger.Get<MessageUnitDied>().Unsubscribe(this);
		}

		public void OnUnitDied(Unit unit, Destructible.IWeapon weapon, Destructible.Hitable hitable)
		{
			UnitController.Units.Remove(unit);
		}
	}

	public class UnitController
	{
		public List<Unit> Units = new List<Unit>();
	}

	// Counts the room's enemies by the frontline and zone of the spawn node they stand at.
	public class FrontlineController
	{
		private UnitController _units;

		public FrontlineController(UnitController units)
		{
			_units = units;
		}

		public int EnemiesCountOnFrontline(int frontline)
		{
			return _units.Units.FindAll(unit => unit.placingBehaviour.CurrentNode is EnemySpawnNode && ((EnemySpawnNode)unit.placingBehaviour.CurrentNode).Frontline == frontline).Count;
		}

		public int EnemiesCountOnZone(int zone)
		{
			return _units.Units.FindAll(unit => unit.placingBehaviour.CurrentNode is EnemySpawnNode && ((EnemySpawnNode)unit.placingBehaviour.CurrentNode).Zone == zone).Count;
		}
	}
}
