using UnityEngine;
using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3
{
	// The player's unit with its behaviours: where it stands and goes, its room, cover and weapon view. It plays the
	// player's inputs: Left/Right move it to the cover beside, ZoomingSwitch zooms the weapon in hand, UseMedkit and
	// UseStickyGrenade take one from the inventory to heal it or blow up the enemy it faces.
	public class Protagonist : PlayerUnit, MessageInput.ISubscriber
	{
		private const float MOVE_TIME = 0.5f;

		public TravelingBehaviour travelingBehaviour = new TravelingBehaviour();
		public RoomBehaviour roomBehaviour = new RoomBehaviour();
		public CrouchingBehaviour crouchingBehaviour = new CrouchingBehaviour();
		public PlayerWeaponBehaviour weaponBehaviour = new PlayerWeaponBehaviour();

		private float _moveTimeLeft;
		private float _medkitReadyTime;

		private void Awake()
		{
			GameMessenger.Get<MessageInput>().Subscribe(this);
		}

		private void OnDestroy()
		{
			GameMessenger.Get<MessageInput>().Unsubscribe(this);
		}

		public void OnInput(MessageInput.Type inputType, bool pressed)
		{
			if (!pressed || IsDead)
			{
				return;
			}
			switch (inputType)
			{
				case MessageInput.Type.Left:
					MoveTo(travelingBehaviour.CurrentNode.Left);
					break;
				case MessageInput.Type.Right:
					MoveTo(travelingBehaviour.CurrentNode.Right);
					break;
				case MessageInput.Type.ZoomingSwitch:
					weaponBehaviour.SetZoomed(!weaponBehaviour.Zoomed);
					break;
				case MessageInput.Type.UseMedkit:
					UseMedkit();
					break;
				case MessageInput.Type.UseStickyGrenade:
					ThrowStickyGrenade();
					break;
			}
		}

		// Starts the move to a cover of the room (none while moving); it ends on the node after MOVE_TIME.
		public void MoveTo(PlayerNode node)
		{
			if (node == null || travelingBehaviour.TargetNode != null)
			{
				return;
			}
			weaponBehaviour.SetZoomed(false);
			travelingBehaviour.TargetNode = node;
			_moveTimeLeft = MOVE_TIME;
			GameMessenger.Get<MessagePlayerNodeChangeStarted>().Send(node);
		}

		private void Update()
		{
			PlayerNode node = travelingBehaviour.TargetNode;
			if (node == null || (_moveTimeLeft -= Time.deltaTime) > 0f)
			{
				return;
			}
			travelingBehaviour.TargetNode = null;
			travelingBehaviour.CurrentNode = node;
			transform.position = node.transform.position;
			GameMessenger.Get<MessagePlayerArriveToNode>().Send(node);
			GameMessenger.Get<MessagePlayerNodeChangeFinished>().Send(node);
		}

		private void UseMedkit()
		{
			if (hp >= maxHP || Time.time < _medkitReadyTime || !Consume(CountableItem.Type.medkit))
			{
				return;
			}
			MedkitRef medkit = Env.play.reference.Get<MedkitRef>(CountableItem.id(CountableItem.Type.medkit));
			hp = Mathf.Min(maxHP, hp + medkit.health);
			_medkitReadyTime = Time.time + medkit.cooldown;
		}

		// The grenade sticks to the faced enemy and blows up every enemy within its radius.
		private void ThrowStickyGrenade()
		{
			Unit target = GameplayController.PlayerController.GetFacedEnemy();
			if (target == null || !Consume(CountableItem.Type.sticky_grenade))
			{
				return;
			}
			StickyGrenadeWeaponRef grenade = Env.play.reference.Get<StickyGrenadeWeaponRef>(CountableItem.id(CountableItem.Type.sticky_grenade));
			Vector3 blast = target.transform.position;
			foreach (Unit unit in roomBehaviour.CurrentRoom.UnitController.Units.ToArray())
			{
				if (Vector3.Distance(unit.transform.position, blast) <= grenade.affected_radius)
				{
					unit.Damage(null, new ExplosiveDamageDescription(grenade.damage_value), null);
				}
			}
		}

		// One of the item is taken from the player's inventory for the mission being played.
		private static bool Consume(CountableItem.Type type)
		{
			if (!Env.play.rules.CanConsumeItem(type))
			{
				return false;
			}
			string id = CountableItem.id(type);
			Env.play.rules.gameState.Inventory.ConsumeItem(id, 1);
			global::GameplayController.ItemConsumed(id);
			GameMessenger.Get<MessageCountableAmountChanged>().Send(id, Env.play.rules.GetAmount(type));
			return true;
		}
	}

	// The node the player stands at, and the one it is moving to.
	public class TravelingBehaviour
	{
		public PlayerNode CurrentNode;
		public PlayerNode TargetNode;
	}

	public class RoomBehaviour
	{
		public Room CurrentRoom;
	}

	public class CrouchingBehaviour
	{
		public bool isCrouching;
	}
}
