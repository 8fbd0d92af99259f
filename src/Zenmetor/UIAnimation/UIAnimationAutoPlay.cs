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
			collectedAnimations.ForcePlay();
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
