using UnityEngine;

namespace Zenmetor.ContractKiller3
{
	// A weapon that stores up to max_charges while Fire is held and fires them all when it is released, at most at its fire rate (the Tesla rifle):
	// each charge adds damage_per_charge, a shot with no charge does the uncharged part of the damage.
	public class ChargingPlayerWeapon : PlayerWeapon
	{
		public int max_charges;

		private float _charge;

		protected override void WhileTriggerHeld()
		{
			if (_cooldown <= 0f && _charge < max_charges)
			{
				_charge = Mathf.Min(max_charges, _charge + Ref.charges_per_second * Time.deltaTime);
				GameMessenger.Get<MessageWeaponCharging>().Send(_charge / max_charges);
			}
		}

		protected override void OnTriggerReleased()
		{
			if (_cooldown > 0f || !InHand)
			{
				return;
			}
			int charges = Mathf.FloorToInt(_charge);
			_charge = 0f;
			float damage = Ref.damage_value + (Ref.damage_per_charge + UpgradeParameterPlate.GetBoughtValue(Ref.id, "damage_per_charge")) * charges;
			Shoot(damage * (charges > 0 ? Ref.damage_multiplier_per_charge : Ref.damage_multiplier_uncharged));
			if (charges > 0)
			{
				GameMessenger.Get<MessageChargedShotOccured>().Send(charges);
			}
		}
	}
}
