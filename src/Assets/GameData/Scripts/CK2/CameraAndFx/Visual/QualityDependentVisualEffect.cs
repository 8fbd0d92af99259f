/*
 * Spawns a low- or high-quality visual effect prefab under this object, chosen by the quality
 * threshold. This object destroys itself when the spawned effect finishes or has no VisualEffect.
 * Under low memory nothing is spawned.
 */
using UnityEngine;
using Zenmetor.GameplayUtils;

namespace Zenmetor.ContractKiller3
{
	public class QualityDependentVisualEffect : VisualEffect
	{
		public VisualEffect LowQualityVisualEffect;
		public VisualEffect HiQualityVisualEffect;

		public GraphicsQuality.Quality HiQualityThreshold;

		protected override void Awake()
		{
			if (AndroidQualitySettings.IsLowMemory())
			{
				return;
			}

			GameObject visualPrefabEffect = null;
			// A threshold better than the current quality selects the low-quality variant.
			if (Env.qualitySettings.Quality.IsBetterThanCurrent(HiQualityThreshold))
			{
				visualPrefabEffect = Instantiate(LowQualityVisualEffect.gameObject) as GameObject;
			}
			else
			{
				visualPrefabEffect = Instantiate(HiQualityVisualEffect.gameObject) as GameObject;
			}

			Utils.PlaceUnder(visualPrefabEffect, transform);

			if (visualPrefabEffect == null)
			{
				Destroy(gameObject);
				return;
			}

			if (visualPrefabEffect.GetComponent<VisualEffect>() == null)
			{
				Destroy(gameObject);
				return;
			}

			visualPrefabEffect.GetComponent<VisualEffect>().OnFinish += () => { Destroy(gameObject); };
		}
	}
}
