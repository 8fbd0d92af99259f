using UnityEngine;

namespace Zenmetor
{
	// Plays a button's sound through the sound manager when NGUI reports a tap on it.
	public class UIButtonSound : MonoBehaviour
	{
		public enum ButtonSound
		{
			Click,
			Buy,
			Upgrade
		}

		public ButtonSound type = ButtonSound.Click;

		void OnClick()
		{
			PlaySound(type);
		}

		public static void PlaySound(ButtonSound sound)
		{
			SoundManager.ISoundEffect effect = SoundManager.SoundManager.Instance.GetEffect("button_" + sound.ToString().ToLowerInvariant());
			if (effect != null)
			{
				effect.Play();
			}
		}
	}
}
