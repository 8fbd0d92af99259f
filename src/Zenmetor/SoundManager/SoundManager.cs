// The maker's sound system: effects by name, music and sound volumes, channels paused and resumed
// with a fade. It keeps the state of every effect and instance; no audio device plays them here.
using System.Collections.Generic;
using UnityEngine;

namespace Zenmetor.SoundManager
{
	public class SoundManager
	{
		class SoundEffect : ISoundEffect
		{
			public readonly string name;
			public readonly SoundManager manager;

			public SoundEffect(SoundManager manager, string name)
			{
				this.manager = manager;
				this.name = name;
			}

			public void Play()
			{
				SoundEffectInstance oneShot = new SoundEffectInstance(this);
				oneShot.Play();
			}
		}

		class SoundEffectInstance : ISoundEffectInstance
		{
			readonly SoundEffect _effect;
			bool _disposed;

			bool IsPlaying { get; set; }

			public SoundEffectInstance(SoundEffect effect)
			{
				_effect = effect;
			}

			public void Play()
			{
				if (_disposed)
				{
					return;
				}
				// A sound started while its channel is paused stays silent.
				IsPlaying = !_effect.manager._paused.Contains(AudioType.Sound);
			}

			public void Stop()
			{
				IsPlaying = false;
			}

			public void Dispose()
			{
				Stop();
				_disposed = true;
			}
		}

		static SoundManager _instance;

		readonly Dictionary<string, SoundEffect> _effects = new Dictionary<string, SoundEffect>();
		readonly HashSet<AudioType> _paused = new HashSet<AudioType>();
		float _volumeMusic = 1f;
		float _volumeSounds = 1f;

		public static SoundManager Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new SoundManager();
				}
				return _instance;
			}
		}

		public float VolumeMusic
		{
			get { return _volumeMusic; }
			set { _volumeMusic = Mathf.Clamp01(value); }
		}

		public float VolumeSounds
		{
			get { return _volumeSounds; }
			set { _volumeSounds = Mathf.Clamp01(value); }
		}

		public ISoundEffect GetEffect(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			SoundEffect effect;
			if (!_effects.TryGetValue(name, out effect))
			{
				effect = new SoundEffect(this, name);
				_effects[name] = effect;
			}
			return effect;
		}

		// Plays the effect now; with no audio device a looping effect is one play too.
		public ISoundEffect PlayEffect(string name, bool loop)
		{
			ISoundEffect effect = GetEffect(name);
			if (effect != null)
			{
				effect.Play();
			}
			return effect;
		}

		public ISoundEffectInstance GetEffectInstance(string name)
		{
			SoundEffect effect = (SoundEffect)GetEffect(name);
			return new SoundEffectInstance(effect ?? new SoundEffect(this, string.Empty));
		}

		// The channel fades out over fadeTime and stays silent until resumed.
		public void PauseSoundSystem(float fadeTime, AudioType type)
		{
			_paused.Add(type);
			Debug.Log("SoundManager: pause " + type + " (fade " + fadeTime + " s)");
		}

		public void ResumeSoundSystem(float fadeTime, AudioType type)
		{
			_paused.Remove(type);
			Debug.Log("SoundManager: resume " + type + " (fade " + fadeTime + " s)");
		}
	}
}
