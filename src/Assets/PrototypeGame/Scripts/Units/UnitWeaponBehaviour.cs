using UnityEngine;
using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3
{
	// A guard's weapon: while its unit is at war it fires at the player in bursts. It aims (its behaviour's aiming and
	// flash time), fires bullets_in_burst shots at its fire rate, each one dealing damage_value times its behaviour's hit
	// probability, then pauses for its behaviour's reload time. A rocketeer aims at the player's cover and its rocket
	// blows up there: it hits the player only if he is still at that cover.
	public class UnitWeaponBehaviour : MonoBehaviour, Destructible.IWeapon
	{
		private Unit _unit;
		private GuardRef _ref;
		private AIBehaviourRef _ai;
		private float _wait;
		private int _shotsLeft;
		private PlayerNode _aimedNode;

		public void Init(Unit unit, GuardRef guard)
		{
			_unit = unit;
			_ref = guard;
			_ai = guard.behaviour_list.Length > 0 ? Env.play.reference.Find<AIBehaviourRef>(guard.behaviour_list[0]) : null;
			_ai = _ai ?? new AIBehaviourRef();
			_wait = AimTime;
		}

		private float AimTime
		{
			get { return _ai.shooting_session_min_aiming_time + _ai.sniper_min_flash_time; }
		}

		private void Update()
		{
			Protagonist player = GameplayController.PlayerController.Protagonist;
			if (!_unit.IsAtWar || _unit.IsDead || player == null || player.IsDead || !global::GameplayController.isGameplayActive || (_wait -= Time.deltaTime) > 0f)
			{
				return;
			}
			if (_ai.behaviour_type == AIBehaviourRef.BehaviourType.rocketeer)
			{
				FireRocket(player);
				return;
			}
			if (_shotsLeft == 0)
			{
				_shotsLeft = Mathf.Max(1, _ref.bullets_in_burst);
			}
			float hit = _ai.shooting_session_burst_hit_probability > 0f ? _ai.shooting_session_burst_hit_probability : 1f;
			player.Damage(this, new DamageDescription(_ref.damage_value * hit), null);
			_shotsLeft--;
			_wait = _shotsLeft > 0 ? 1f / _ref.fire_rate : _ai.reload_time + AimTime;
		}

		private void FireRocket(Protagonist player)
		{
			if (_aimedNode == null)
			{
				_aimedNode = player.travelingBehaviour.CurrentNode;
				_wait = AimTime;
				GameMessenger.Get<MessageRocketeerAimingStarted>().Send(_unit, player.transform.position);
				return;
			}
			if (player.travelingBehaviour.CurrentNode == _aimedNode && player.travelingBehaviour.TargetNode == null)
			{
				player.Damage(this, new ExplosiveDamageDescription(_ref.damage_value), null);
			}
			_aimedNode = null;
			_wait = _ai.reload_time;
			GameMessenger.Get<MessageRocketeerAimingFinished>().Send(_unit);
		}
	}
}
