using UnityEngine;

namespace Zenmetor.ContractKiller3
{
	// A sub-category tab of the equipment store; names the category it shows.
	public class EquipmentCategoryPlate : MonoBehaviour
	{
		public string CategoryRefId;
	}
}
