using UnityEngine;
using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3
{
	// A node of the upgrades tree: the bonus of one upgrade, with its locked/earned marks.
	public class UpgradeNodePlate : TreeNodePlate
	{
		const string PREFAB_PATH = "GUI/Menu/Prefabs/UpgradeNodePlate";

		public LabelLocalization ValueLabel;
		public LabelLocalization PowerLabel;
		public GameObject LockedIcon;
		public GameObject EarnedIcon;

		public static UpgradeNodePlate Create()
		{
			return Utils.LoadAndInstantiate(PREFAB_PATH).GetComponent<UpgradeNodePlate>();
		}

		public override void Init(TreeNodesScreen parent, TreeNodeRef nodeRef)
		{
			base.Init(parent, nodeRef);
			UpgradeRef upgrade = nodeRef as UpgradeRef;
			ValueLabel.nonLocalizedText = "+" + upgrade.parameter_value;
			PowerLabel.nonLocalizedText = "+" + upgrade.power;
		}

		public override void SetState(TreeNodePlateState state)
		{
			base.SetState(state);
			LockedIcon.SetActive(state == TreeNodePlateState.LOCKED);
			EarnedIcon.SetActive(state == TreeNodePlateState.EARNED);
		}
	}
}
