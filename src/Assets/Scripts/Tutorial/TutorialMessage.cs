using System;
using UnityEngine;
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3
{
	// The tutorial HUD's text box: one message at a time, until hidden, its lifetime ends or it stops being actual.
	public class TutorialMessage : MonoBehaviour, ITutorialEntity
	{
		private const float FADE_TIME = 0.3f;

		public UILabel Label;

		private string _text;
		private int _priority;
		private float _hideAt;
		private Func<bool> _isActual;
		private float _fadeLeft;

		public string Text { get { return _text; } }
		public bool Visible { get { return _text != null; } }

		public void Show(string text)
		{
			Show(text, 0f, 0, null);
		}

		public void ShowLocalized(string lid)
		{
			Show(Strings.GetString(lid));
		}

		public void OnShowHUDMessage(GUIMessage.Message message)
		{
			if (Visible && message.priority < _priority)
				return;
			Show(message.message, message.lifeTime, message.priority, message.isActual);
		}

		public void Hide()
		{
			if (!Visible)
				return;
			_text = null;
			_isActual = null;
			_fadeLeft = FADE_TIME;
		}

		public void HideImmediate()
		{
			_text = null;
			_isActual = null;
			_fadeLeft = 0f;
			gameObject.SetActive(false);
		}

		public void Activate()
		{
		}

		public void Deactivate()
		{
			HideImmediate();
		}

		private void Show(string text, float lifeTime, int priority, Func<bool> isActual)
		{
			_text = text;
			_priority = priority;
			_isActual = isActual;
			_hideAt = lifeTime > 0f ? Time.realtimeSinceStartup + lifeTime : 0f;
			_fadeLeft = 0f;
			gameObject.SetActive(true);
			if (Label != null)
			{
				Label.text = text;
				Label.alpha = 1f;
			}
		}

		// Real time: the message also lives through a paused game (time scale 0).
		void Update()
		{
			if (Visible)
			{
				if ((_hideAt > 0f && Time.realtimeSinceStartup >= _hideAt) || (_isActual != null && !_isActual()))
					Hide();
			}
			else if (_fadeLeft > 0f)
			{
				_fadeLeft -= Time.unscaledDeltaTime;
				if (Label != null)
					Label.alpha = Mathf.Clamp01(_fadeLeft / FADE_TIME);
				if (_fadeLeft <= 0f)
					HideImmediate();
			}
		}
	}
}
