/*
 * Emits particles continuously from this object's position and forward direction, at each
 * sub-effect's emission rate. Awake picks and binds a config and sizes one counter per sub-effect;
 * Update accumulates fractional emissions and calls the config's Emit.
 */
using UnityEngine;
using Zenmetor.GameplayUtils;

namespace Zenmetor.ContractKiller3
{
	[AddComponentMenu("CK3/Effects/Particle Effect")]
	public class ParticleEffect : MonoBehaviour
	{
		public new Transform transform
		{
			get;
			private set;
		}

		public ParticleEffectConfig particleEffectConfig = null;
		public ParticleEffectConfig particleEffectConfigHiQuality = null;
		public ParticleEffectConfig particleEffectConfigLowQuality = null;
		public GraphicsQuality.Quality hiQualityThreshold;

		Vector3 _position;
		Vector3 _direction;
		float[] _emissionCounters;

		void Awake()
		{
			if (particleEffectConfig == null)
			{
				// Used only when no config is assigned: a threshold better than the current
				// quality picks the low-quality config, otherwise the high one.
				if (Env.qualitySettings.Quality.IsBetterThanCurrent(hiQualityThreshold))
				{
					particleEffectConfig = particleEffectConfigLowQuality;
				}
				else
				{
					particleEffectConfig = particleEffectConfigHiQuality;
				}
			}
			transform = base.transform;
			particleEffectConfig.Use();
			_emissionCounters = new float[particleEffectConfig.subEffects.Length];
		}

		void Start()
		{
			_position = transform.position;
			_direction = transform.forward;
			// Cleared here so that Update re-reads the transform only after it moves.
			transform.hasChanged = false;
		}
		void Update()
		{
			if (transform.hasChanged)
			{
				_position = transform.position;
				_direction = transform.forward;
				transform.hasChanged = false;
			}

			float dt = Time.deltaTime;

			var subEffects = particleEffectConfig.subEffects;
			for(int i = 0, il = _emissionCounters.Length; i != il; ++i)
			{
				var subEffect = subEffects[i];

				// Carries fractional emissions between frames. Rate 30 and dt 0.05 give 1.5, so
				// one Emit happens and 0.5 is kept; next frame 0.5 + 1.5 = 2.0 emits twice.
				var counter = _emissionCounters[i] + subEffect.emissionRate * dt;
				for(;counter >= 1; --counter)
				{
					particleEffectConfig.Emit(subEffect, _position, _direction);
				}
				_emissionCounters[i] = counter;
			}
		}
	}
}
