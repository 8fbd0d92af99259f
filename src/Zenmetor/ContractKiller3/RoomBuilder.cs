using System.Collections.Generic;
using UnityEngine;
using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3
{
	// Makes a room of the mission level from its wave set: the room prefab at its RoomRef path (Room and its sequences' Environment at its root)
	// under the level root with its door locks
	// (a duel's base only) and the prefab's object of the wave set's node set switched on (its own nodes and sequences, such
	// as the villa's rocketeer in nodes_a), and, when the prefab brings no player node (a blank placeholder), the plain content
	// of a room: the player's start node with covers left, right and ahead of it, enemy spawn nodes in a row before them
	// and a sequence spawning the room's guards by class at the mission's level (and the boss in a boss mission's last
	// room); a bomb mission's last room has its bomb (a touchable mark on the bomb layer) at the start node.
	public static class RoomBuilder
	{
		private const int SPAWN_NODES = 3;
		private const float COVERS_APART = 4f;
		private const float ENEMIES_APART = 6f;
		private const float ENEMIES_AHEAD = 20f;

		public static Room Create(RoomWaveSet set, bool lastRoom, MissionDescriptor mission, Transform parent)
		{
			GameObject go = Utils.LoadAndInstantiate(Env.play.reference.Get<RoomRef>(set.Room).path);
			go.SetActive(false);
			go.name = set.Room;
			go.transform.parent = parent;
			Room room = go.GetComponent<Room>();
			go.GetComponent<SS.Environment>();
			room.DoorLocksController = mission.IsPVP ? go.GetComponent<RoomDoorLocksController>() : RoomDoorLocksController.CreateEmpty();
			room.DoorLocksController.Setup(room);
			room.DoorLocksController.Init();
			Transform nodeSet = go.transform.Find(set.NodeSet);
			if (nodeSet != null)
			{
				nodeSet.gameObject.SetActive(true);
			}
			if (go.GetComponentsInChildren<PlayerNode>(true).Length == 0)
			{
				AddPlainContent(room, set, lastRoom, mission);
			}
			return room;
		}

		private static void AddPlainContent(Room room, RoomWaveSet set, bool lastRoom, MissionDescriptor mission)
		{
			PlayerNode playerNode = NewChild<PlayerNode>(room.transform, "PlayerNode");
			playerNode.Left = NewChild<PlayerNode>(room.transform, "PlayerNodeLeft");
			playerNode.Right = NewChild<PlayerNode>(room.transform, "PlayerNodeRight");
			playerNode.Forward = NewChild<PlayerNode>(room.transform, "PlayerNodeForward");
			playerNode.Left.transform.localPosition = new Vector3(-COVERS_APART, 0f, 0f);
			playerNode.Right.transform.localPosition = new Vector3(COVERS_APART, 0f, 0f);
			playerNode.Forward.transform.localPosition = new Vector3(0f, 0f, COVERS_APART);
			playerNode.Left.Right = playerNode.Right.Left = playerNode;
			playerNode.Left.Forward = playerNode.Right.Forward = playerNode.Forward;
			List<EnemySpawnNode> spawnNodes = new List<EnemySpawnNode>();
			for (int i = 0; i < SPAWN_NODES; i++)
			{
				EnemySpawnNode node = NewChild<EnemySpawnNode>(room.transform, "EnemySpawnNode" + i);
				node.transform.localPosition = new Vector3((i - 1) * ENEMIES_APART, 0f, ENEMIES_AHEAD);
				node.Frontline = i;
				node.Zone = i;
				spawnNodes.Add(node);
			}

			SS.Sequence spawn = NewChild<SS.Sequence>(room.transform, "SpawnSequence");
			SS.Action_SpawnEnemiesByTypeOnNodes spawnEnemies = NewChild<SS.Action_SpawnEnemiesByTypeOnNodes>(spawn.transform, "SpawnEnemies");
			spawnEnemies.SpawnNodes = spawnNodes;
			spawnEnemies.SpawnRecords.Add(Record(set.Weapon1 == WeaponType.Sniper ? "guard_sniper" : "guard_assault", SPAWN_NODES));
			ObjectiveType? objective = mission.Ref != null && !mission.IsPVP ? mission.Ref.objective : (ObjectiveType?)null;
			if (lastRoom && objective != null && objective.ToString().Contains("Boss"))
			{
				spawnEnemies.SpawnRecords.Add(Record("boss", 1));
			}

			if (room.DoorLocksController.DoorLocks.Count > 0)
			{
				NewChild<SS.Action_EnableAllDoorLocks>(spawn.transform, "EnableDoorLocks");
				SS.Sequence locks = NewChild<SS.Sequence>(room.transform, "DoorLocksSequence");
				NewChild<SS.Condition_AllDoorLocksDestroyed>(locks.transform, "AllDoorLocksDestroyed");
				NewChild<SS.Action_Log>(locks.transform, "Log").Text = room.name + ": door locks destroyed";
			}

			if (lastRoom && objective == ObjectiveType.PlantBomb)
			{
				Bomb bomb = NewChild<Bomb>(playerNode.transform, "Bomb");
				bomb.CanBeActivated = true;
				bomb.gameObject.layer = LayerMask.NameToLayer("Bomb");
				bomb.gameObject.AddComponent<BoxCollider>();
				bomb.transform.localPosition = new Vector3(0f, 0f, 3f);
				SS.Sequence planted = NewChild<SS.Sequence>(room.transform, "BombSequence");
				NewChild<SS.Condition_BombPlantedAtNode>(planted.transform, "BombPlantedAtNode").Node = playerNode;
				NewChild<SS.Action_Log>(planted.transform, "Log").Text = room.name + ": bomb planted";
			}
		}

		private static SS.Action_SpawnEnemiesByType.EnemySpawnRecord Record(string enemyClass, int count)
		{
			SS.Action_SpawnEnemiesByType.EnemySpawnRecord record = new SS.Action_SpawnEnemiesByType.EnemySpawnRecord();
			record.EnemyClass = enemyClass;
			record.Count = count;
			return record;
		}

		private static T NewChild<T>(Transform parent, string name) where T : Component
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent;
			return go.AddComponent<T>();
		}
	}
}
