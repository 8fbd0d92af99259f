/*
 * Holds muzzle-flash particle settings as an asset and spawns those particles on demand. Use()
 * binds each sub-effect to an emitter from ParticleEffectManager.instance and must run before
 * Play, because Play skips sub-effects without an emitter and relies on the direction flag that
 * Use sets. Each Play call fills the emitter's particle template once per configured particle and
 * emits it, either along forward or along directions expressed in a basis built from forward. The
 * manager caches emitters per prefab, so SetLayer and Stop act on emitters that every other user
 * of the same prefab also sees.
 */
using System;
using UnityEngine;
using Zenmetor.GameplayUtils;

namespace Zenmetor.ContractKiller3
{
	public class MuzzleEffectConfig : ScriptableObject
	{

		[Serializable]
		public class SubEffect
		{
			[Serializable]
			public class Particle
			{
				public float offset;
				public float speed;
				public float startRotationMin;
				public float startRotationRange;
				public float sizeMin;
				public float sizeRange;
				public float lifetimeMin;
				public float lifetimeRange;
				public Color32 color = new Color32(255, 255, 255, 255);
			}

			[Serializable]
			public class DirectionParticles
			{
				/// <summary>
				/// Given in the basis that Play builds: x scales left, y scales down and z scales
				/// forward.
				/// </summary>
				public Vector3 direction;
				public Particle[] particles;
			}

			public GameObject effectPrefab;

			/// <summary>
			/// Runtime emitter bound by Use(). It stays null until then, and also stays null when
			/// the manager returns none.
			/// </summary>
			[NonSerialized]
			public ParticleEmitter effect;

			/// <summary>
			/// Multiplier on the emitter velocity passed to the four-argument Play. A value of 0
			/// ignores the shooter's motion.
			/// </summary>
			public float inheritVelocityScale;

			public Particle[] forwardParticles;

			public DirectionParticles[] directionParticles;
		}
		/// <summary>
		/// An empty array is allowed: Use returns at once, and Play, Stop and SetLayer loop zero
		/// times.
		/// </summary>
		public SubEffect[] subEffects = null;

		/// <summary>
		/// Set by Use when any sub-effect has direction particles. Play rebuilds _left and _down
		/// only when it is true.
		/// </summary>
		bool _hasDirectionParticles;
		Vector3 _left;
		Vector3 _down;

		public void SetLayer(int layer)
		{
			for (int i = 0; i < subEffects.Length; i++)
			{
				if (subEffects[i].effect != null)
				{
					subEffects[i].effect.gameObject.layer = layer;
				}
			}
		}

		public void Use()
		{
			// A bound first sub-effect is taken to mean all of them are bound, so repeat calls do
			// nothing. If the manager returned null, binding is tried again on the next call.
			if (subEffects.Length == 0) return;
			SubEffect firstSubEffect = subEffects[0];
			if (firstSubEffect.effect != null) return;

			var particleEffectManager = ParticleEffectManager.instance;
			_hasDirectionParticles = false;
			for(int i = 0; i < subEffects.Length; ++i)
			{
				SubEffect subEffect = subEffects[i];
				subEffect.effect = particleEffectManager.GetParticleEmitter(subEffect.effectPrefab);
				if (subEffect.directionParticles.Length != 0)
				 _hasDirectionParticles = true;
			}
		}

		public void Stop()
		{
			for (int i = 0, l = subEffects.Length; i != l; ++i)
			{
				var subEffect = subEffects[i];
				var effect = subEffect.effect;
				if (effect != null)
				{
					// Clears particles already emitted. Because the emitter is shared per prefab,
					// this also clears particles spawned by any other config that uses it.
					effect.particleSystem.Clear();
				}
			}
		}

		public void Play(Vector3 pos, Vector3 forward, float alpha)
		{
			if (_hasDirectionParticles)
			{
				// Example: forward (0,0,1) gives _left = (-1,0,0) and _down = (0,-1,0). A forward
				// parallel to up makes both vectors zero, which leaves only the z part of each
				// direction.
				_left = Vector3.Cross(forward, Vector3.up);
				_down = Vector3.Cross(forward, _left);
			}

			for (int i = 0, l = subEffects.Length; i != l; ++i)
			{
				var subEffect = subEffects[i];

				var effect = subEffect.effect;
				if (effect != null)
				{
					Play(subEffect.forwardParticles, pos, forward, effect, alpha, forward);
				}

				var particleCount = subEffect.directionParticles.Length;
				if (particleCount != 0)
				{
					int ip = 0;
					do
					{
						var dp = subEffect.directionParticles[ip];
						if (effect != null)
						{
							// Maps the stored direction into world space without normalizing it,
							// so its length also scales the particle speed.
							Play(dp.particles, pos, _left * dp.direction.x + _down * dp.direction.y + forward * dp.direction.z, effect, alpha, forward);
						}
						++ip;
					} while (ip != particleCount);
				}
			}
		}

		public void Play(Vector3 pos, Vector3 forward, Vector3 emitterVelocity, float alpha)
		{
			if (_hasDirectionParticles)
			{
				_left = Vector3.Cross(forward, Vector3.up);
				_down = Vector3.Cross(forward, _left);
			}

			// One frame's delta is shared by all particles of this call and is used to place each
			// spawn point one frame's travel behind pos.
			float dt = Time.deltaTime;
			for (int i = 0, l = subEffects.Length; i != l; ++i)
			{
				var subEffect = subEffects[i];

				var vel = emitterVelocity * subEffect.inheritVelocityScale;

				var effect = subEffect.effect;
				if (effect != null)
				{
					Play(subEffect.forwardParticles, pos, forward, vel, dt, effect, alpha, forward);
				}

				var particleCount = subEffect.directionParticles.Length;
				if (particleCount != 0)
				{
					int ip = 0;
					do
					{
						var dp = subEffect.directionParticles[ip];
						if (effect != null)
						{
							Play(dp.particles, pos, _left * dp.direction.x + _down * dp.direction.y + forward * dp.direction.z, vel, dt, effect, alpha, forward);
						}
						++ip;
					} while (ip != particleCount);
				}
			}
		}

		private void Play(SubEffect.Particle[] particles, Vector3 pos, Vector3 dir, ParticleEmitter effect, float alpha, Vector3 offsetDir)
		{
			for (int i = 0, l = particles.Length; i != l; i++)
			{
				var particle = particles[i];

				// The offset always runs along offsetDir (the forward vector), even for direction
				// particles whose velocity follows dir.
				effect.particle.position = pos + offsetDir * particle.offset;
				effect.particle.velocity = dir * particle.speed;

				uint seed = Rand.instance.uintValue;
				// One random value drives rotation, size and lifetime together, so a particle at
				// the top of its size range is also at the top of its rotation and lifetime
				// ranges. The seed is also stored as the particle's randomSeed.
				float rndValue = Rand.GetFloatValue(seed);
				effect.particle.rotation = particle.startRotationMin + particle.startRotationRange * rndValue;
				effect.particle.size = particle.sizeMin + particle.sizeRange * rndValue;

				Color32 color = particle.color;
				// Scales each channel by alpha, which is expected in 0..1. For example, 255 * 0.5
				// = 127.5 rounds to 128, and a product of 255.5 or more makes Convert.ToByte throw
				// OverflowException.
				color.r = Convert.ToByte(Convert.ToSingle(color.r) * alpha);
				color.g = Convert.ToByte(Convert.ToSingle(color.g) * alpha);
				color.b = Convert.ToByte(Convert.ToSingle(color.b) * alpha);
				color.a = Convert.ToByte(Convert.ToSingle(color.a) * alpha);

				effect.particle.color = color;
				effect.particle.randomSeed = seed;
				// lifetime and startLifetime get the same value, so the particle starts with its
				// full remaining life.
				effect.particle.lifetime = effect.particle.startLifetime = particle.lifetimeMin + particle.lifetimeRange * rndValue;

				effect.Emit();
			}
		}

		private void Play(SubEffect.Particle[] particles, Vector3 pos, Vector3 dir, Vector3 vel, float dt, ParticleEmitter effect, float alpha, Vector3 forward)
		{
			for (int i = 0, l = particles.Length; i != l; i++)
			{
				var particle = particles[i];

				var velocity = vel + dir * particle.speed;

				// Steps back by velocity*dt, so after advancing dt at that velocity the particle
				// reaches pos + forward*offset.
				effect.particle.position = pos + forward * particle.offset - velocity * dt;
				effect.particle.velocity = velocity;

				uint seed = Rand.instance.uintValue;
				float rndValue = Rand.GetFloatValue(seed);
				effect.particle.rotation = particle.startRotationMin + particle.startRotationRange * rndValue;
				effect.particle.size = particle.sizeMin + particle.sizeRange * rndValue;

				Color32 color = particle.color;
				color.r = Convert.ToByte(Convert.ToSingle(color.r) * alpha);
				color.g = Convert.ToByte(Convert.ToSingle(color.g) * alpha);
				color.b = Convert.ToByte(Convert.ToSingle(color.b) * alpha);
				color.a = Convert.ToByte(Convert.ToSingle(color.a) * alpha);

				effect.particle.color = color;
				effect.particle.randomSeed = seed;
				effect.particle.lifetime = effect.particle.startLifetime = particle.lifetimeMin + particle.lifetimeRange * rndValue;

				effect.Emit();
			}
		}
	}
}
