/*
 * Drives a map mission icon: it recolors listed widgets when the mission is unavailable, shows the
 * weapon type, and replays an attached auto-play animation whenever DoEvery(AnimationsDelay)
 * allows.
 */
using System;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.Localization;
using Zenmetor.UIAnimation;
using UnityEngine;
using System.Collections.Generic;

namespace Zenmetor.ContractKiller3
{
	public class MissionIcon : MonoBehaviour
	{
		public UnityEngine.Transform DistanceIconOffset;
		public Color DistanceIconBGColor;
		public Transform StackIconOffset;

		public LabelLocalization WeaponTypeLabel;
		public GameObject HeavyWeaponBlock;
		public GameObject EnergyWeaponBlock;

		public List<WidgetColor> WidgetColorsWhenUnavailable = new List<WidgetColor>();

		/// <summary>
		/// Pairs a widget with the color SetUnavailable gives it. It is serializable so the pairs
		/// can be edited in the inspector.
		/// </summary>
		[Serializable]
		public class WidgetColor
		{
			public UIWidget Widget;
			public Color Color;
		}

		private UIAnimationAutoPlay _animations;

		public float AnimationsDelay = 5f;
		private DoRarely _animationsDoRarely = new DoRarely();

		public void SetUnavailable()
		{
			foreach (WidgetColor widget in WidgetColorsWhenUnavailable)
			{	
				widget.Widget.color = widget.Color;
			}
		}

		/// <summary>
		/// Each reference is optional and null-checked. Any type other than Energy gets the heavy
		/// label.
		/// </summary>
		public void SetWeaponType(WeaponType type)
		{
			if (WeaponTypeLabel != null)
			{
				WeaponTypeLabel.nonLocalizedText = type == WeaponType.Energy ? Strings.GetString("LID_ENERGY_ICON"): Strings.GetString("LID_HEAVY_ICON");
			}

			if (HeavyWeaponBlock != null)
			{
				HeavyWeaponBlock.SetActive(type == WeaponType.Heavy);
			}

			if (EnergyWeaponBlock != null)
			{
				EnergyWeaponBlock.SetActive(type == WeaponType.Energy);
			}
		}

		private void Awake()
		{
			// The animation component is optional, and Update skips the replay when it is absent.
			_animations = GetComponent<UIAnimationAutoPlay>();
			_animationsDoRarely.Reset();
		}

		private void Update()
		{
			if (_animations != null && _animationsDoRarely.DoEvery(AnimationsDelay))
			{
				// Runs only on frames where DoEvery(AnimationsDelay) returns true.
				_animations.Play();
			}
		}
	}
}
