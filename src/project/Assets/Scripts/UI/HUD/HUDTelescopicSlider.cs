using UnityEngine;

namespace Zenmetor.ContractKiller3
{
	// The zoom slider of a scoped weapon's HUD: the player drags its sprite to zoom further.
	public class HUDTelescopicSlider : MonoBehaviour
	{
		public UISlider slider;
		public UISprite sprite;

		public float GetScrollValue()
		{
			return slider.value;
		}
	}
}
