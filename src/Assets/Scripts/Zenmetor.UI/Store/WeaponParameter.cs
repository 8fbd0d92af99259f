namespace Zenmetor.ContractKiller3
{
	// The weapon parameters the store and the upgrades show; an id is the parameter's name.
	public static class WeaponParameter
	{
		public enum Type
		{
			damage,
			fire_rate,
			clip_size,
			reload_time,
			overheat_time,
			damage_per_charge,
			charges_per_second,
			max_charges
		}

		public static string id(Type type)
		{
			return type.ToString();
		}
	}
}
