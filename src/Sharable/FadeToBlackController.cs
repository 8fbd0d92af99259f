/*
 * Handles screen fades for cutscenes in one of two ways. If Init finds a HUD FadeToBlack, Fade
 * forwards to it and a coroutine calls onFinish after the fade time. Otherwise Update tracks real
 * time since Fade was called and calls onFinish once the fade time has passed. The colour methods
 * only act when the HUD fader exists.
 */
using System;
using Zenmetor.ContractKiller3.HUD;
using UnityEngine;
using System.Collections;

namespace Zenmetor.ContractKiller3
{
	public class FadeToBlackController : MonoBehaviour
	{
		private Action _onFinish;
		private bool _isActive;
		private float _startTime;
		private float _fadeTime;
		private Texture2D _fadeTexture;
		private FadeToBlack _fadeToBlackOnHUD;
		private Color _defaultColor;

		public void Init()
		{
			_fadeTexture = new Texture2D(1, 1);
			_fadeTexture.SetPixel(0, 0, Color.black);
			_fadeTexture.Apply();
			_fadeToBlackOnHUD = Utils.FindObjectOfType<FadeToBlack>();
			// _defaultColor is captured only when the HUD fader exists, and StopFadeWithColor puts
			// this colour back.
			if(_fadeToBlackOnHUD != null)
				_defaultColor = _fadeToBlackOnHUD.BaseColor;
		}

		private void OnDestroy()
		{
			Destroy(_fadeTexture);
		}

		public void Fade(Action onFinish, bool direction, float fadeTime)
		{
			if(_fadeToBlackOnHUD != null)
			{
				// When direction is true the fader fades in, and when it is false it fades out.
				if(direction)
				{
					_fadeToBlackOnHUD.FadeIn(fadeTime);
				}
				else
				{
					_fadeToBlackOnHUD.FadeOut(fadeTime);
				}
				StartCoroutine (WaitAndFinish(onFinish, fadeTime));
				return;
			}

			_isActive = true;
			_onFinish = onFinish;
			_fadeTime = fadeTime;
			_startTime = Env.realTime.SinceStartup;
		}

		public void PlayFadeWithColor(Color col)
		{
			if(_fadeToBlackOnHUD != null)
			{
				_fadeToBlackOnHUD.BaseColor = col;
				// A fade time of zero makes the colour overlay appear at once. StopFadeWithColor
				// only restores the colour and does not fade it out.
				_fadeToBlackOnHUD.FadeIn(0.0f); // immediately
			}
		}

		public void StopFadeWithColor()
		{
			if( _fadeToBlackOnHUD != null ) {
				_fadeToBlackOnHUD.BaseColor = _defaultColor;
			}
		}

		/// <summary>
		/// WaitForSeconds counts scaled time, so multiplying by timeScale keeps the real wait close
		/// to the interval. For example, interval 2 at timeScale 0.5 waits 1 scaled second, which
		/// is 2 real seconds. At timeScale 0 it resumes on the next frame.
		/// </summary>
		IEnumerator WaitAndFinish(Action onFinish, float interval) {
			yield return new WaitForSeconds(interval*Time.timeScale);
			if (onFinish != null)
			{
				onFinish();
			}
		}

		private void Update()
		{
			if (_isActive)
			{
				// The progress is elapsed real time divided by the fade time. With fadeTime 2 and
				// 1 second elapsed it is 0.5. A fade time of zero or less counts as 1, so onFinish
				// runs on the next Update.
				var mul = _fadeTime > 0 ? (Env.realTime.SinceStartup - _startTime) / _fadeTime : 1;
				if (mul >= 1)
				{
					_isActive = false;
					if (_onFinish != null)
					{
						_onFinish();
					}
				}
			}
		}
	}
}
