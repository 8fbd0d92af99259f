using UnityEngine;

namespace Zenmetor.ContractKiller3.HUD
{
	// The HUD's full-screen fade: FadeIn covers the screen with BaseColor, FadeOut uncovers it, over real time.
	public class FadeToBlack : MonoBehaviour
	{
		public Color BaseColor = Color.black;

		private float _alpha;
		private float _target;
		private float _speed;

		public void FadeIn(float time)
		{
			StartFade(1f, time);
		}

		public void FadeOut(float time)
		{
			StartFade(0f, time);
		}

		private void StartFade(float target, float time)
		{
			_target = target;
			if (time <= 0f)
			{
				_alpha = target;
				_speed = 0f;
				return;
			}
			_speed = 1f / time;
		}

		private void Update()
		{
			_alpha = Mathf.MoveTowards(_alpha, _target, _speed * Time.unscaledDeltaTime);
		}
	}
}
