using UnityEngine;
using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3
{
	// A weapon the player holds, of its reference type.
	public class PlayerWeapon : MonoBehaviour, Destructible.IWeapon
	{
		public WeaponType type;
		public bool have_scope;
		public GameObject HudScope;
	}
}
