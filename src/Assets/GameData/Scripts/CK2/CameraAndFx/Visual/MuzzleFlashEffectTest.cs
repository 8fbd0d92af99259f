/*
 * Test harness that binds a muzzle config in Start and replays it at this object's position along
 * world forward every interval seconds; Rand is initialized first, in Awake.
 */
using UnityEngine;
using System.Collections;
using Zenmetor.GameplayUtils;

namespace Zenmetor.ContractKiller3
{
	public class MuzzleFlashEffectTest : MonoBehaviour
	{
		public MuzzleEffectConfig hitParticleEffect = null;
		public float interval = 0.0f;

		void Awake()
		{
			Rand.Init();
		}

		void Start()
		{
			hitParticleEffect.Use();

			StartCoroutine(PlayEffect());
		}

		IEnumerator PlayEffect()
		{
			while (true)
			{
				hitParticleEffect.Play(transform.position, Vector3.forward, 1);

				yield return new WaitForSeconds(interval);
			}
		}
	}
}
