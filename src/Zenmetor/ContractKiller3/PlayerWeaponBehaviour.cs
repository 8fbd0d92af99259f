namespace Zenmetor.ContractKiller3
{
	// How the player's weapon is seen: through the player's eyes or from behind, and through its scope when zoomed.
	public class PlayerWeaponBehaviour
	{
		private const float DEFAULT_FOV = 60f;

		public enum WeaponViewState
		{
			FirstPerson,
			ThirdPerson
		}

		public WeaponViewState ViewState;

		public bool Zoomed { get; private set; }

		// Into the scope of the weapon in hand (the camera takes its zooming field of view), or out of it.
		public void SetZoomed(bool zoomed)
		{
			PlayerWeapon weapon = GameplayController.PlayerController.WeaponController.CurrentWeapon;
			zoomed &= weapon != null && weapon.have_scope;
			if (zoomed == Zoomed)
			{
				return;
			}
			Zoomed = zoomed;
			GameplayController.PlayerController.PlayerCameraController.Camera.fieldOfView = zoomed ? weapon.Ref.zooming_fov : DEFAULT_FOV;
			GameMessenger.Get<MessageHUDState>().Send(zoomed ? HUDState.Zoomed : HUDState.Default);
		}
	}
}
