using UnityEngine;

namespace Zenmetor.ContractKiller3
{
	// The animated hand of the tutorial HUD that shows a gesture.
	public class TutorialHands : MonoBehaviour, ITutorialEntity
	{
		public bool Visible { get { return gameObject.activeSelf; } }

		public void Hide()
		{
			gameObject.SetActive(false);
		}

		public void Activate()
		{
		}

		public void Deactivate()
		{
			Hide();
		}
	}
}
