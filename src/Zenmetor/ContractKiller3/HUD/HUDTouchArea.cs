using UnityEngine;

namespace Zenmetor.ContractKiller3.HUD
{
	// The mission's screen behind the HUD buttons: a tap on it is a touch of the world at the tapped point.
	public class HUDTouchArea : MonoBehaviour
	{
		private void OnClick()
		{
			GameMessenger.Get<MessageTouch>().Send(MessageTouch.Type.Clicked, UICamera.lastTouchPosition);
		}
	}
}
