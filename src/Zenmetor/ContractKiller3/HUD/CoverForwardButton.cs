using UnityEngine;

namespace Zenmetor.ContractKiller3.HUD
{
	// The HUD's forward cover button: a tap moves the player to the cover ahead of his node.
	public class CoverForwardButton : MonoBehaviour
	{
		private void OnClick()
		{
			Protagonist player = GameplayController.PlayerController.Protagonist;
			player.MoveTo(player.travelingBehaviour.CurrentNode.Forward);
		}
	}
}
