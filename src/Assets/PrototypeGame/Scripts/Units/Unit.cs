using Zenmetor.ContractKiller3.Model;
using Zenmetor.Destructible;

namespace Zenmetor.ContractKiller3
{
	// A fighter of the mission (enemy, sentry gun or the player): reports its damage and death, and shows an
	// enemy's health plate on the HUD once hit (an enemy carries a DestructibleActor). An enemy hit goes to war.
	public class Unit : Destructible.Destructible
	{
		public string enemyClass;
		public int level;
		public UnitPlacingBehaviour placingBehaviour = new UnitPlacingBehaviour();
		public bool IsAtWar;

		public void Init(DefensiveUnitRef unitRef)
		{
			enemyClass = unitRef.enemyClass;
			level = unitRef.level;
			maxHP = unitRef.health;
			hp = maxHP;
		}

		protected override void OnDamaged(IWeapon weapon, DamageDescription damage, Hitable hitable)
		{
			GameMessenger.Get<MessageUnitDamaged>().Send(this, weapon, damage, hitable);
			if (!IsAtWar && !(this is PlayerUnit))
			{
				IsAtWar = true;
				GameMessenger.Get<MessageUnitWarStateActivated>().Send();
			}
			Zenmetor.Actor.DestructibleActor actor = GetComponent<Zenmetor.Actor.DestructibleActor>();
			if (actor != null && !IsDead)
			{
				GameMessenger.Get<MessageUnitPlatePart>().Send(HUD.UnitPlate.PlateType.Health, true, actor);
			}
		}

		protected override void OnDied(IWeapon weapon, Hitable hitable)
		{
			GameMessenger.Get<MessageUnitDied>().Send(this, weapon, hitable);
			Zenmetor.Actor.DestructibleActor actor = GetComponent<Zenmetor.Actor.DestructibleActor>();
			if (actor != null)
			{
				GameMessenger.Get<MessageUnitPlateRemove>().Send(actor);
			}
		}
	}
}
