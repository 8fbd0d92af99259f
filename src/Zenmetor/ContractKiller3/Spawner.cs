using System.Collections.Generic;
using UnityEngine;
using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3
{
	// Puts enemies of the given reference ids into a room, one per spawn node in turn; guards carry their weapon.
	public static class Spawner
	{
		public static void Create(List<string> enemyTypes, List<EnemySpawnNode> spawnNodes, Room room, bool inWarState)
		{
			for (int i = 0; i < enemyTypes.Count; i++)
			{
				DefensiveUnitRef unitRef = Env.play.reference.Get<DefensiveUnitRef>(enemyTypes[i]);
				GameObject go = new GameObject(unitRef.id);
				Unit unit = unitRef is SentryGunRef ? go.AddComponent<SentryGun.SentryGun>() : go.AddComponent<Unit>();
				unit.Init(unitRef);
				unit.IsAtWar = inWarState;
				if (unitRef is GuardRef)
				{
					go.AddComponent<UnitWeaponBehaviour>().Init(unit, (GuardRef)unitRef);
				}
				go.AddComponent<Zenmetor.Actor.DestructibleActor>();
				EnemySpawnNode node = spawnNodes[i % spawnNodes.Count];
				unit.placingBehaviour.CurrentNode = node;
				go.transform.parent = room.transform;
				go.transform.position = node.transform.position;
				room.UnitController.Units.Add(unit);
			}
			if (inWarState && enemyTypes.Count > 0)
			{
				GameMessenger.Get<MessageUnitWarStateActivated>().Send();
			}
		}
	}
}
