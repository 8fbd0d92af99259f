using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.ContractKiller3.Game.Server;
using PlayerControllerState = Zenmetor.ContractKiller3.GameplayController.PlayerController;
using ObjectiveControllerState = Zenmetor.ContractKiller3.GameplayController.ObjectiveController;

// The game level's controller: Present while a mission scene is loaded, active while it is being played.
// It builds the mission of PrototypeGame.Mission (the player, its rooms in order), walks the player through the
// rooms as each is cleared, ends the mission when its objective is won or lost and goes back to the menu after.
public class GameplayController : MonoBehaviour, MessageGame.ISubscriber
{
	private const string HUD_PATH = "GUI/HUD/Prefabs/HUD";

	private static GameplayController _instance;

	private MissionDescriptor _mission;
	private Objective _objective;
	private readonly MissionResult _result = new MissionResult();
	private readonly List<Room> _rooms = new List<Room>();
	private int _roomIndex = -1;
	private float _timeLeft;
	private bool _finished;

	public static bool Present
	{
		get { return _instance != null; }
	}

	public static bool isGameplayActive
	{
		get { return _instance != null && _instance.enabled; }
	}

	private void Awake()
	{
		_instance = this;
	}

	private void Start()
	{
		GameMessenger.Get<MessageGame>().Subscribe(this);
		_mission = PrototypeGame.Mission;
		if (_mission == null)
		{
			return;
		}
		_objective = ObjectiveControllerState.Objective;
		_objective.Start();
		gameObject.AddComponent<PauseHandler>();
		Utils.LoadAndInstantiate(HUD_PATH);

		List<RoomWaveSet> sets = GetRoomWaveSets();
		CreatePlayer(sets);
		Transform level = new GameObject("Mission").transform;
		for (int i = 0; i < sets.Count; i++)
		{
			_rooms.Add(RoomBuilder.Create(sets[i], i == sets.Count - 1, _mission, level));
		}
		_timeLeft = _mission.Ref != null ? _mission.Ref.time : 0;
		DailyActivitiesManager.Instance.seconds = (int)_timeLeft;
		EnterRoom(0);
		StartCoroutine(TakeWeapon());
	}

	private void Update()
	{
		if (_mission == null || _finished)
		{
			return;
		}
		if (_timeLeft > 0f)
		{
			int shown = (int)System.Math.Ceiling(_timeLeft);
			_timeLeft -= Time.deltaTime;
			if ((int)System.Math.Ceiling(_timeLeft) != shown)
			{
				DailyActivitiesManager.Instance.seconds = (int)System.Math.Ceiling(_timeLeft);
				GameMessenger.Get<MessageMissionTimeRemaining>().Send((int)System.Math.Ceiling(_timeLeft));
			}
			if (_timeLeft <= 0f)
			{
				_objective.Fail(Zenmetor.ContractKiller3.GameplayController.ObjectiveResult.TimerExpired);
			}
		}
		if (!_objective.Ended && _rooms[_roomIndex].IsCleared)
		{
			if (_roomIndex < _rooms.Count - 1)
			{
				EnterRoom(_roomIndex + 1);
			}
			else
			{
				_objective.OnAllRoomsCleared();
			}
		}
		if (_objective.Ended)
		{
			Finish();
		}
	}

	private void OnDestroy()
	{
		GameMessenger.Get<MessageGame>().Unsubscribe(this);
		if (_objective != null)
		{
			_objective.Stop();
		}
		if (_instance == this)
		{
			_instance = null;
		}
	}

	public void OnGame(MessageGame.Type type)
	{
		if (type == MessageGame.Type.LevelFinished)
		{
			LevelLoader.LoadMenu();
		}
	}

	// A campaign or walled-garden mission plays its own wave sets; a duel plays the opponent's base rooms.
	private List<RoomWaveSet> GetRoomWaveSets()
	{
		if (_mission.Ref != null && _mission.Ref.room_wave_sets.Count > 0)
		{
			return _mission.Ref.room_wave_sets;
		}
		return Env.play.reference.Get<BaseRoomSetRef>(Env.play.rules.gameState.ActiveDuelData.opponentRoomSetId).roomSets;
	}

	// A consumable the player used in the mission, for the mission's result.
	public static void ItemConsumed(string id)
	{
		if (_instance != null)
		{
			_instance._result.ItemConsumed(id);
		}
	}

	// Once the HUD has started, the player takes the first weapon; the switch button shows with a second one.
	private IEnumerator TakeWeapon()
	{
		yield return null;
		GameMessenger.Get<MessageWeaponSwitchButtonVisibility>().Send(PlayerControllerState.WeaponController.Weapons.Count > 1);
		GameMessenger.Get<MessagePlayerWeaponChangeStarted>().Send(PlayerControllerState.WeaponController.CurrentWeapon);
	}

	private void CreatePlayer(List<RoomWaveSet> rooms)
	{
		GameObject player = new GameObject("Player");
		Protagonist protagonist = player.AddComponent<Protagonist>();
		protagonist.maxHP = Env.play.reference.GetInt("player_health");
		protagonist.hp = protagonist.maxHP;
		PlayerControllerState.Protagonist = protagonist;

		GameObject view = new GameObject("PlayerCamera");
		view.tag = "MainCamera";
		view.transform.parent = player.transform;
		PlayerControllerState.PlayerCameraController = view.AddComponent<PlayerCameraController>();
		PlayerControllerState.PlayerCameraController.Camera = view.AddComponent<Camera>();

		WeaponController weapons = new WeaponController();
		List<WeaponType> available = new List<WeaponType>();
		rooms.ForEach(room => available.AddRange(room.GetAvailableWeapons()));
		// A trial mission lends its weapon first.
		List<string> ids = new List<string>(Env.play.rules.gameState.Inventory.GetEquippedWeaponIds());
		if (_mission.Ref != null && _mission.Ref.weapon_trial_item != null)
		{
			ids.Insert(0, _mission.Ref.weapon_trial_item.Get_item_id());
		}
		foreach (string id in ids)
		{
			PlayerWeaponRef weaponRef = Env.play.reference.Get<PlayerWeaponRef>(id);
			if (available.Contains(weaponRef.type) && !weapons.Weapons.Exists(w => w.type == weaponRef.type))
			{
				GameObject go = new GameObject(id);
				go.transform.parent = player.transform;
				PlayerWeapon weapon = weaponRef.max_charges > 0 ? go.AddComponent<ChargingPlayerWeapon>() : go.AddComponent<PlayerWeapon>();
				if (weapon is ChargingPlayerWeapon)
				{
					((ChargingPlayerWeapon)weapon).max_charges = weaponRef.max_charges;
				}
				weapon.Ref = weaponRef;
				weapon.type = weaponRef.type;
				weapon.have_scope = weaponRef.have_scope;
				weapons.Weapons.Add(weapon);
			}
		}
		weapons.CurrentWeapon = weapons.Weapons.Count > 0 ? weapons.Weapons[0] : null;
		PlayerControllerState.WeaponController = weapons;
		PlayerControllerState.ConsumableWeaponController = new ConsumableWeaponController();
	}

	// Leaves the current room (its sequences are released) and stands the player at the next one's first node.
	private void EnterRoom(int index)
	{
		if (_roomIndex >= 0)
		{
			_rooms[_roomIndex].gameObject.SetActive(false);
		}
		_roomIndex = index;
		Room room = _rooms[index];
		Protagonist protagonist = PlayerControllerState.Protagonist;
		protagonist.roomBehaviour.CurrentRoom = room;
		protagonist.travelingBehaviour.CurrentNode = room.GetComponentInChildren<PlayerNode>(true);
		protagonist.transform.position = protagonist.travelingBehaviour.CurrentNode != null ? protagonist.travelingBehaviour.CurrentNode.transform.position : room.transform.position;
		room.gameObject.SetActive(true);
		// A bomb hides itself when it wakes; the room shows the ones to plant.
		foreach (Bomb bomb in room.GetComponentsInChildren<Bomb>(true))
		{
			bomb.gameObject.SetActive(bomb.CanBeActivated && !bomb.Activated);
		}
	}

	private void Finish()
	{
		_finished = true;
		_objective.Stop();
		_result.win = _objective.Completed;
		enabled = false;
		if (_mission.IsPVP && !_mission.IsWalledGarden)
		{
			Env.play.FinishDuel(_result);
		}
		else
		{
			Env.play.FinishMission(_result);
		}
	}
}
