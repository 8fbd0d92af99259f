using System.Collections.Generic;
using UnityEngine;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.UIAnimation;

namespace Zenmetor.ContractKiller3
{
	// A row head of the upgrades tree: the parameter, the bonus its bought upgrades give, and the
	// bonus of the selected upgrade of that row.
	public class UpgradeParameterPlate : MonoBehaviour
	{
		public LabelLocalization NameLabel;
		public LabelLocalization ValueLabel;
		public GameObject Selection;
		public Color AddedValueColor = Color.green;

		private IUpgradableParameterInfoProvider _provider;
		private float _selectedValue;

		public string Id { get; private set; }

		public string Type { get; private set; }

		public void Init(IUpgradableParameterInfoProvider provider, string parameterId)
		{
			_provider = provider;
			Id = parameterId;
			Type = provider.GetParameterType(parameterId);
			NameLabel.nonLocalizedText = provider.GetUpgradeParameterShortName(parameterId);
			Unselect();
			UpdateValue();
		}

		public void Select(float value)
		{
			_selectedValue = value;
			Selection.SetActive(true);
		}

		public void Unselect()
		{
			_selectedValue = 0;
			Selection.SetActive(false);
		}

		public void UpdateValue()
		{
			string text = GetBoughtValue(_provider.Id, Id).ToString();
			if (_selectedValue != 0)
			{
				text += string.Format(" {0}+{1}", UIUtil.ToNGUIString(AddedValueColor), _selectedValue);
			}
			UIAnimationPresets.SetTextAndAnimate(ValueLabel, text, 0.2f, 0f);
		}

		// The sum the bought upgrades of one item add to one of its parameters (their additional parameters included).
		public static float GetBoughtValue(string itemId, string parameterId)
		{
			float sum = 0;
			List<UpgradeRef> upgrades = UpgradeRef.GetAll(Env.play.reference, itemId);
			foreach (UpgradeRef upgrade in upgrades)
			{
				if (Env.play.rules.gameState.Inventory.HasUpgrade(upgrade.id))
				{
					if (upgrade.parameter_id == parameterId)
					{
						sum += upgrade.parameter_value;
					}
					foreach (UpgradeRef.AdditionalUpgradeParameter extra in upgrade.upgradeParameters)
					{
						if (extra.a_parameter_id == parameterId)
						{
							sum += extra.a_parameter_value;
						}
					}
				}
			}
			return sum;
		}
	}
}
