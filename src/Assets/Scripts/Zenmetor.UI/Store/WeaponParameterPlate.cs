using System.Reflection;
using UnityEngine;
using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3
{
	// One parameter of a weapon in the store: its name and its value with the bought upgrades.
	public class WeaponParameterPlate : MonoBehaviour
	{
		public LabelLocalization NameLabel;
		public LabelLocalization ValueLabel;

		public void Init(PlayerWeaponDescriptor weapon, string parameterId)
		{
			NameLabel.nonLocalizedText = weapon.GetUpgradeParameterShortName(parameterId);
			float value = GetRefValue(Env.play.reference.Get<PlayerWeaponRef>(weapon.Id), parameterId)
				+ UpgradeParameterPlate.GetBoughtValue(weapon.Id, parameterId);
			ValueLabel.nonLocalizedText = value.ToString("0.##");
		}

		// The weapon's own value of a parameter; damage is kept as damage_value.
		static float GetRefValue(PlayerWeaponRef weapon, string parameterId)
		{
			string name = parameterId == WeaponParameter.id(WeaponParameter.Type.damage) ? "damage_value" : parameterId;
			PropertyInfo property = typeof(PlayerWeaponRef).GetProperty(name);
			if (property != null)
			{
				return System.Convert.ToSingle(property.GetValue(weapon, null));
			}
			FieldInfo field = typeof(PlayerWeaponRef).GetField(name);
			return field != null ? System.Convert.ToSingle(field.GetValue(weapon)) : 0f;
		}
	}
}
