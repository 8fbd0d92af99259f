using UnityEngine;
using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3
{
	// A row of stars showing an item's tier (a weapon's stars, the base's tier).
	public class ItemStarsPlate : MonoBehaviour
	{
		public GameObject[] Stars;
		public UIGrid Grid;

		public void SetCount(int count)
		{
			if (Stars != null)
			{
				for (int i = 0; i < Stars.Length; i++)
				{
					Stars[i].SetActive(i < count);
				}
			}
			if (Grid != null)
			{
				Grid.Reposition();
			}
		}

		public void SetCount(EntityRef item)
		{
			PlayerWeaponRef weapon = item as PlayerWeaponRef;
			if (weapon != null)
			{
				SetCount(Mathf.RoundToInt(weapon.stars));
			}
			else
			{
				SetCount(item != null ? (int)Env.play.GetTier(item.id) : 0);
			}
		}
	}
}
