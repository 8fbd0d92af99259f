/*
 * Wraps a ParticleSystem so that particles come only from explicit Emit calls, using a reusable
 * particle template that callers fill in first.
 */
using UnityEngine;
using System.Reflection;

namespace Zenmetor.ContractKiller3
{
	[AddComponentMenu("CK3/Effects/Particle Emitter")]
	public class ParticleEmitter : MonoBehaviour
	{
		public float sizeRange = 0;
		public float lifetimeRange = 0;
		public float particleLength = 0;

		/// <summary>
		/// Reused template: each Emit sends its current values, and any field a caller does not set
		/// keeps its last value.
		/// </summary>
		[System.NonSerialized]
		public ParticleSystem.Particle particle;

		ParticleSystem _emitter;
		float _minSize = 0;
		float _minLifetime = 0;
		Color32 _color;

		public Vector3 axisOfRotation = new Vector3(1, 1, 1);

		public void Emit()
		{
			_emitter.Emit(particle);
		}

		public float minSize
		{
			get { return _minSize; }
		}

		public float GetRndSize(float rnd01)
		{
			return _minSize + sizeRange * rnd01;
		}

		public float minLifetime
		{
			get { return _minLifetime; }
		}

		public float GetRndLifetime(float rnd01)
		{
			return _minLifetime + lifetimeRange * rnd01;
		}
		public Color32 color
		{
			get { return _color; }
		}

		protected virtual void Awake()
		{
			_emitter = particleSystem;
			// Turning off built-in emission leaves Emit as the only source of particles.
			_emitter.enableEmission = false;
			_minSize = _emitter.startSize;
			_minLifetime = _emitter.startLifetime;
			_color = _emitter.startColor;

			//we need to "set" the read-only field (m_AxisOfRotation) through reflection
			object modifiableParticle = particle;
			// The struct is boxed into one object so that SetValue and the unboxing below work on
			// the same copy. Passing particle directly would box a temporary copy and the change
			// would be lost.
			var axisOfRotationField = typeof(ParticleSystem.Particle).GetField("m_AxisOfRotation", BindingFlags.NonPublic | BindingFlags.Instance);
			axisOfRotationField.SetValue(modifiableParticle, axisOfRotation.normalized);
			particle = (ParticleSystem.Particle)modifiableParticle;
		}
	}
}
