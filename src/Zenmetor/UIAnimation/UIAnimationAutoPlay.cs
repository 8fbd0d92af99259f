using UnityEngine;

namespace Zenmetor.UIAnimation
{
	// Collects the animations under this object and plays them together whenever it is enabled.
	public class UIAnimationAutoPlay : MonoBehaviour
	{
		public UIAnimationList collectedAnimations = new UIAnimationList();

		private bool _collected;

		private void Awake()
		{
			Collect();
		}

		private void OnEnable()
		{
			Play();
		}

		public void Play()
		{
			Collect();
			// From the start, each with the callback set on it (MissionNodePlate's key block hides on its end).
			collectedAnimations.ForEach(a => { if (a != null) a.ForcePlay(a.onFinish); });
		}

		public bool IsPlaying()
		{
			return collectedAnimations.IsPlaying();
		}

		private void Collect()
		{
			if (!_collected)
			{
				_collected = true;
				collectedAnimations.PopulateFrom(gameObject, true, null);
			}
		}
	}
}
