using UnityEngine;
using Zenmetor.ContractKiller3;

namespace Zenmetor.Destructible
{
	// Something with health: takes damage and dies once its health is gone.
	public class Destructible : MonoBehaviour
	{
		public float hp;
		public float maxHP;

		public bool IsDead
		{
			get { return hp <= 0f; }
		}

		public void Damage(IWeapon weapon, DamageDescription damage, Hitable hitable)
		{
			if (IsDead)
			{
				return;
			}
			hp = Mathf.Max(0f, hp - damage.amount);
			OnDamaged(weapon, damage, hitable);
			if (IsDead)
			{
				OnDied(weapon, hitable);
			}
		}

		public void Kill(IWeapon weapon, Hitable hitable)
		{
			if (IsDead)
			{
				return;
			}
			hp = 0f;
			OnDied(weapon, hitable);
		}

		protected virtual void OnDamaged(IWeapon weapon, DamageDescription damage, Hitable hitable)
		{
		}

		protected virtual void OnDied(IWeapon weapon, Hitable hitable)
		{
		}
	}
}
