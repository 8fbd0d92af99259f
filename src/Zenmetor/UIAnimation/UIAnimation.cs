using System;
using UnityEngine;
using Zenmetor.UIAnimation.Interpolators;

namespace Zenmetor.UIAnimation
{
	// Base of the maker's UI tweens: plays over frames in Update (unscaled time, so it runs while
	// the game is paused), waits delayBeforeStart untouched, applies the start value, waits
	// delayAfterStart, eases over duration (a ping-pong: there and back), then loops or finishes
	// (onFinish, destroyOnFinish).
	public class UIAnimation : MonoBehaviour
	{
		public string id;
		public float delayBeforeStart;
		public float delayAfterStart;
		public float duration = 0.5f;
		public EasingType easing = EasingType.Linear;
		public bool loop;
		public bool pingPong;
		public bool destroyOnFinish;
		public int lod;
		public int skipFramesAfterStart;
		public Action onFinish;

		// As Unity's Animation, one on an inactive object is not playing (it goes on where it was when shown again).
		public bool isPlaying
		{
			get { return _playing && isActiveAndEnabled; }
		}
		public float factor { get; private set; }

		private bool _playing;
		private bool _started;
		private bool _paused;
		private float _time;
		private int _framesToSkip;

		public float TotalTime
		{
			get { return delayBeforeStart + delayAfterStart + duration; }
		}

		public UIAnimation SetSkipFrame(int frames)
		{
			skipFramesAfterStart = frames;
			return this;
		}

		public UIAnimation SetLoopParameters(bool pingPong, bool loop = true)
		{
			this.pingPong = pingPong;
			this.loop = loop;
			return this;
		}

		public UIAnimation SetDelayBeforeStart(float delay)
		{
			delayBeforeStart = delay;
			return this;
		}

		public UIAnimation SetOnFinish(Action onFinish)
		{
			this.onFinish = onFinish;
			return this;
		}

		public UIAnimation Play()
		{
			if (!_playing)
			{
				Restart();
			}
			return this;
		}

		public UIAnimation Play(Action onFinish)
		{
			this.onFinish = onFinish;
			return Play();
		}

		// A new play from the start, without the callback of an earlier one.
		public UIAnimation ForcePlay()
		{
			return ForcePlay(null);
		}

		public UIAnimation ForcePlay(Action onFinish)
		{
			this.onFinish = onFinish;
			Restart();
			return this;
		}

		public UIAnimation Pause()
		{
			_paused = _paused || _playing;
			_playing = false;
			return this;
		}

		public UIAnimation Resume()
		{
			if (_paused)
			{
				_paused = false;
				_playing = true;
			}
			return this;
		}

		public void Stop()
		{
			_paused = false;
			_playing = false;
			_started = false;
			_time = 0f;
		}

		protected void SetTiming(float delay, float duration, EasingType easing)
		{
			delayAfterStart = delay;
			this.duration = duration;
			this.easing = easing;
		}

		protected virtual void OnStart()
		{
		}

		protected virtual void Apply(float factor)
		{
		}

		protected virtual void OnFinished()
		{
		}

		private void Restart()
		{
			_paused = false;
			_playing = true;
			_started = false;
			_time = 0f;
			factor = 0f;
			_framesToSkip = skipFramesAfterStart;
			if (delayBeforeStart <= 0f)
			{
				Begin();
			}
		}

		private void Begin()
		{
			_started = true;
			OnStart();
			Apply(Easing.Interpolate(easing, 0f));
		}

		protected virtual void Update()
		{
			if (!_playing)
			{
				return;
			}
			if (_framesToSkip > 0)
			{
				_framesToSkip--;
				return;
			}
			_time += Time.unscaledDeltaTime;
			if (!_started)
			{
				if (_time < delayBeforeStart)
				{
					return;
				}
				_time -= delayBeforeStart;
				Begin();
			}
			float t = _time - delayAfterStart;
			if (t < 0f)
			{
				return;
			}
			float n = duration > 0f ? t / duration : 1f;
			float cycle = pingPong ? 2f : 1f;
			bool done = !loop && n >= cycle;
			n = loop ? n % cycle : Mathf.Min(n, cycle);
			factor = Easing.Interpolate(easing, n > 1f ? 2f - n : n);
			Apply(factor);
			if (done)
			{
				Finish();
			}
		}

		private void Finish()
		{
			_playing = false;
			_started = false;
			OnFinished();
			if (onFinish != null)
			{
				onFinish();
			}
			if (destroyOnFinish && !_playing)
			{
				Destroy(this);
			}
		}
	}
}
