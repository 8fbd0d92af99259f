namespace Zenmetor.ContractKiller3
{
	// How the player's weapon is seen: through the player's eyes or from behind.
	public class PlayerWeaponBehaviour
	{
		public enum WeaponViewState
		{
			FirstPerson,
			ThirdPerson
		}

		public WeaponViewState ViewState;
	}
}
