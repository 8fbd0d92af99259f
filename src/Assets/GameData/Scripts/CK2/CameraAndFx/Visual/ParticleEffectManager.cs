/*
 * Lazily created singleton that instantiates each emitter prefab once and hands the same
 * ParticleEmitter to every caller that asks for that prefab.
 */
using System.Collections.Generic;
using Zenmetor.GameplayUtils;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
	[AddComponentMenu("CK3/Effects/Effect Manager")]
	public class ParticleEffectManager : MonoBehaviour
	{
		private static ParticleEffectManager _instance = null;

		public static ParticleEffectManager instance
		{
			get
			{
				if (_instance == null)
				{
					// AddComponent runs Awake immediately, which creates the dictionary and sets
					// _instance before the instance is returned.
					_instance = new GameObject("ParticleEffectManager").AddComponent<ParticleEffectManager>();
				}
				return _instance;
			}
		}

		Dictionary<GameObject, ParticleEmitter> _particleEmitters;

		public ParticleEmitter GetParticleEmitter(GameObject prefab)
		{
			// Under low memory nothing is instantiated or cached and callers get null, which they
			// check before emitting.
			if (AndroidQualitySettings.IsLowMemory())
			{
				return null;
			}

			ParticleEmitter emitter;
			if (!_particleEmitters.TryGetValue(prefab, out emitter))
			{
				var prefabInstance = Object.Instantiate(prefab) as GameObject;
				emitter = prefabInstance.GetComponent<ParticleEmitter>();
				_particleEmitters.Add(prefab, emitter);
			}
			return emitter;
		}

		void Awake()
		{
			_particleEmitters = new Dictionary<GameObject, ParticleEmitter>();
			_instance = this;
		}

		void OnDestroy()
		{
			_particleEmitters = null;
			_instance = null;
		}
	}
}
