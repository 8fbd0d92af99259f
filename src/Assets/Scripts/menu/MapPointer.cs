/*
 * Drives a map marker whose label shows random coordinate-like numbers, refreshed at slightly
 * jittered intervals; Toggle fades the marker in or out and moves it.
 */
using System;
using System.Linq;
using Zenmetor.UIAnimation;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
	public class MapPointer : MonoBehaviourExt
	{
		public LabelLocalization InfoLabel;
		public UIAnimationAlphaPanel AppearAnimation;

		public float LabelUpdatePeriod =1f;
		public float LabelUpdatePeriodVariance = 0.1f;

		private float _time;
		private bool _active = true;

		private void Awake()
		{
		}

		private void Update()
		{
			_time -= Time.deltaTime;
			if (_time < 0f)
			{
				// The next refresh comes after a random period. With the defaults it falls between
				// 0.9 and 1.1 seconds.
				_time = UnityEngine.Random.Range(LabelUpdatePeriod - LabelUpdatePeriodVariance, LabelUpdatePeriod + LabelUpdatePeriodVariance);

				// The integer Random.Range excludes its maximum, so each number is between 0 and
				// 89.
				InfoLabel.nonLocalizedText = String.Format("{0}'{1}'{2}\"\n{3}'{4}'", 
					UnityEngine.Random.Range(0, 90), 
					UnityEngine.Random.Range(0, 90), 
					UnityEngine.Random.Range(0, 90), 
					UnityEngine.Random.Range(0, 90), 
					UnityEngine.Random.Range(0, 90)); 
			}
		}

		/// <summary>
		/// Acts only when the state changes. It fades in over 0.15 seconds, or fades out over 0.3
		/// seconds and then deactivates. The position is applied only when showing.
		/// </summary>
		public void Toggle(bool toggle, Vector3 localPos)
		{
			if (_active != toggle)
			{
				_active = toggle;
				AppearAnimation.from = toggle ? 0 : 1;
				AppearAnimation.to = toggle ? 1 : 0;
				AppearAnimation.duration = toggle ? 0.15f : 0.3f;
				AppearAnimation.ForcePlay();

				if (toggle)
				{
					gameObject.SetActive(true);
					// Clears any deactivate callback left by an unfinished fade-out, so it cannot
					// hide the marker after it reappears.
					AppearAnimation.onFinish = null;
				}
				else
				{
					AppearAnimation.onFinish = () => gameObject.SetActive(false);	
				}

				if (_active)
				{
					transform.localPosition = localPos;
				}
			}
		}
	}
}
