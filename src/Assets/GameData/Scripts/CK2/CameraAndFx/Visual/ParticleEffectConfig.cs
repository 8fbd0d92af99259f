/*
 * Asset describing continuously emitted particle sub-effects, each tied to a shared emitter
 * prefab. Use binds every sub-effect to an emitter from ParticleEffectManager. Emit, called once
 * per particle by ParticleEffect, picks one random value and a jittered direction, writes them
 * into the emitter's particle template and emits it.
 */
using System;
using UnityEngine;
using Zenmetor.GameplayUtils;

namespace Zenmetor.ContractKiller3
{
	public class ParticleEffectConfig : ScriptableObject
	{
		[Serializable]
		public class SubEffect
		{
			[SerializeField]
			GameObject _effectPrefab = null;
			/// <summary>
			/// Not serialized. Init fills it; it stays null until then, or when the manager returns
			/// none.
			/// </summary>
			ParticleEmitter _effect = null;
			[SerializeField]
			float _emissionRate = 0;
			[SerializeField]
			float _startRotationMin = 0;
			[SerializeField]
			float _startRotationRange = 0;
			[SerializeField]
			float _speedMin = 0;
			[SerializeField]
			float _speedRange = 0;
			[SerializeField]
			float _sizeMin = 0;
			[SerializeField]
			float _sizeRange = 0;
			[SerializeField]
			float _lifetimeMin = 0;
			[SerializeField]
			float _lifetimeRange = 0;
			[SerializeField]
			float _offsetMin = 0;
			[SerializeField]
			float _offsetRange = 0;
			[SerializeField]
			float _dispersion = 0;
			[SerializeField]
			Vector3[] _qualityEmissionSizeLifetimeFactors = null;
			[SerializeField]
			Color32 _color = new Color32(255, 255, 255, 255);

			public ParticleEmitter effect
			{
				get { return _effect; }
			}

			public float startRotationMin
			{
				get { return _startRotationMin; }
			}

			public float startRotationRange
			{
				get { return _startRotationRange; }
			}

			public float speedMin
			{
				get { return _speedMin; }
			}

			public float speedRange
			{
				get { return _speedRange; }
			}

			public float offsetMin
			{
				get { return _offsetMin;  }
			}

			public float offsetRange
			{
				get { return _offsetRange; }
			}

			public Color32 color
			{
				get { return _color; }
			}

			public float dispersion
			{
				get { return _dispersion; }
			}

			public float emissionRate
			{
				get { return _emissionRate; }
			}

			public float sizeMin
			{
				get { return _sizeMin; }
			}

			public float sizeRange
			{
				get { return _sizeRange; }
			}

			public float lifetimeMin
			{
				get { return _lifetimeMin; }
			}

			public float lifetimeRange
			{
				get { return _lifetimeRange; }
			}

			/// <summary>
			/// Returns false when the sub-effect is already bound, and Use treats that as a sign
			/// the array is bound. A null result from the manager leaves the sub-effect unbound, so
			/// a later call tries again.
			/// </summary>
			public bool Init(ParticleEffectManager effectManager)
			{
				if (_effect != null)
				{
					return false;
				}

				_effect = effectManager.GetParticleEmitter(_effectPrefab);

				return true;
			}
		}

		public SubEffect[] subEffects = null;

		public void Use()
		{
			var effectManager = ParticleEffectManager.instance;

			for (int i = 0, l = subEffects.Length; i != l; ++i)
			{
				// Sub-effects are bound in order in one pass, so an entry that is already bound is
				// taken to mean the rest were bound by an earlier call.
				if (!subEffects[i].Init(effectManager))
				{
					return;
				}
			}
		}

		public void Emit(SubEffect subEffect, Vector3 pos, Vector3 direction)
		{
			// The same random value sets offset, speed, rotation, size and lifetime, so they rise
			// and fall together within their ranges.
			uint seed = Rand.instance.uintValue;
			float rndValue = Rand.GetFloatValue(seed);

			var dir = GetRandomDirection(direction, subEffect.dispersion);

			var particleEmitter = subEffect.effect;
			if (particleEmitter == null)
				return;

			// The offset follows the jittered direction, so the spawn point sits along the
			// particle's own path.
			particleEmitter.particle.position = pos + dir * (subEffect.offsetMin + subEffect.offsetRange * rndValue);

			particleEmitter.particle.velocity = dir * (subEffect.speedMin + subEffect.speedRange * rndValue);
			particleEmitter.particle.rotation = subEffect.startRotationMin + subEffect.startRotationRange * rndValue;
			particleEmitter.particle.size = subEffect.sizeMin + subEffect.sizeRange * rndValue;

			particleEmitter.particle.color = subEffect.color;
			particleEmitter.particle.randomSeed = seed;
			particleEmitter.particle.startLifetime = particleEmitter.particle.lifetime = subEffect.lifetimeMin + subEffect.lifetimeRange * rndValue;
			particleEmitter.Emit();
		}

		Vector3 GetRandomDirection(Vector3 axis, float dispersion)
		{
			float dispersionOver2 = dispersion * .5f;
			// Adds a random jitter in [-d/2, d/2] on each axis before normalizing. With axis
			// (0,0,1) and dispersion 0.2, each component shifts by at most 0.1; dispersion 0
			// returns the normalized axis.
			var dir = new Vector3(UnityEngine.Random.value * dispersion - dispersionOver2, UnityEngine.Random.value * dispersion - dispersionOver2, UnityEngine.Random.value * dispersion - dispersionOver2);
			dir = axis + dir;
			return dir.normalized;
		}
	}
}
