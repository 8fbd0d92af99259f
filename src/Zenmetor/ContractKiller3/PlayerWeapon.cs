using UnityEngine;
using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3
{
	// A weapon the player holds, of its reference type. In hand it fires at the enemy the player faces from the press of
	// Fire on: an automatic weapon at its fire rate while Fire is held, another one shot a press.
	public class PlayerWeapon : MonoBehaviour, Destructible.IWeapon, MessageInput.ISubscriber
	{
		public WeaponType type;
		public bool have_scope;
		public GameObject HudScope;
		public PlayerWeaponRef Ref;

		protected bool _triggerHeld;
		protected float _cooldown;
		private int _shotsThisPress;

		public bool InHand
		{
			get { return GameplayController.PlayerController.WeaponController.CurrentWeapon == this; }
		}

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
			if (inputType != MessageInput.Type.Fire || pressed == _triggerHeld || (pressed && !InHand))
			{
				return;
			}
			_triggerHeld = pressed;
			_shotsThisPress = 0;
			if (pressed)
			{
				WhileTriggerHeld();
			}
			else
			{
				OnTriggerReleased();
			}
		}

		private void Update()
		{
			_cooldown -= Time.deltaTime;
			if (_triggerHeld && InHand)
			{
				WhileTriggerHeld();
			}
		}

		protected virtual void WhileTriggerHeld()
		{
			if (_cooldown <= 0f && (Ref.fire_type == FireType.auto || _shotsThisPress == 0))
			{
				_shotsThisPress++;
				Shoot(Ref.damage_value + UpgradeParameterPlate.GetBoughtValue(Ref.id, "damage_value"));
			}
		}

		protected virtual void OnTriggerReleased()
		{
		}

		// One shot (its bullets) at the faced enemy, by the weapon's multiplier for that kind of target.
		protected void Shoot(float damage)
		{
			_cooldown = 1f / Ref.fire_rate;
			Unit target = GameplayController.PlayerController.GetFacedEnemy();
			if (target != null)
			{
				float multiplier = target is SentryGun.SentryGun ? Ref.turrets_multiplier : Ref.human_multiplier;
				target.Damage(this, new DamageDescription(damage * multiplier * System.Math.Max(1, Ref.bullets_per_shot)), null);
			}
		}
	}
}
