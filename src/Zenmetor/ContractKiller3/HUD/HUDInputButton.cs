using UnityEngine;

namespace Zenmetor.ContractKiller3.HUD
{
	// A mission HUD button that is a game input: pressed while a finger holds it (NGUI's OnPress), released when it lifts.
	public class HUDInputButton : MonoBehaviour
	{
		public MessageInput.Type Input;

		private void OnPress(bool pressed)
		{
			GameMessenger.Get<MessageInput>().Send(Input, pressed);
		}
	}
}
