using UnityEngine;

namespace Zenmetor.ContractKiller3.GameplayController
{
	// The player's side of the mission being played: set by the game level when it places the player.
	public static class PlayerController
	{
		public static Protagonist Protagonist;
		public static PlayerCameraController PlayerCameraController;
		public static WeaponController WeaponController;
		public static ConsumableWeaponController ConsumableWeaponController;

		public static void SetPlayerModelVisibility(bool visible)
		{
			foreach (Renderer renderer in Protagonist.GetComponentsInChildren<Renderer>(true))
			{
				renderer.enabled = visible;
			}
		}

		public static bool IsPlayerMoving()
		{
			return Protagonist.travelingBehaviour.TargetNode != null;
		}

		public static bool PlayerInTransitionState()
		{
			return IsPlayerMoving();
		}

		// The living enemy of the player's room nearest to him (the first of them when several are as near).
		public static Unit GetFacedEnemy()
		{
			Unit faced = null;
			foreach (Unit unit in Protagonist.roomBehaviour.CurrentRoom.UnitController.Units)
			{
				if (!unit.IsDead && (faced == null || Distance(unit) < Distance(faced)))
				{
					faced = unit;
				}
			}
			return faced;
		}

		private static float Distance(Unit unit)
		{
			return Vector3.Distance(unit.transform.position, Protagonist.transform.position);
		}
	}
}
