namespace Zenmetor.ContractKiller3
{
	// The player's unit with its behaviours: where it stands and goes, its room, cover and weapon view.
	public class Protagonist : PlayerUnit
	{
		public TravelingBehaviour travelingBehaviour = new TravelingBehaviour();
		public RoomBehaviour roomBehaviour = new RoomBehaviour();
		public CrouchingBehaviour crouchingBehaviour = new CrouchingBehaviour();
		public PlayerWeaponBehaviour weaponBehaviour = new PlayerWeaponBehaviour();
	}

	// The node the player stands at, and the one it is moving to.
	public class TravelingBehaviour
	{
		public PlayerNode CurrentNode;
		public PlayerNode TargetNode;
	}

	public class RoomBehaviour
	{
		public Room CurrentRoom;
	}

	public class CrouchingBehaviour
	{
		public bool isCrouching;
	}
}
