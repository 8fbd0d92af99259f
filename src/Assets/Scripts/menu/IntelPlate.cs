/*
 * Shows a chapter's intel as a row of bars with the boss state, and animates newly earned intel
 * flying from a completed mission node into the next empty bar. When Init receives a last
 * completed mission, it counts progress with the list that excludes that mission, so the plate
 * first shows the state from before it. TryPlayAnimation then animates the gain and calls
 * Init(_chapter, null, null), which redraws from the player's full completed list. Show and Hide
 * slide the plate to and from 600 units to the left, and IsAnimating reports whether the intel
 * animation is still running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenmetor.ContractKiller3.Game;
using Zenmetor.Localization;
using Zenmetor.UIAnimation;
using Zenmetor.UIAnimation.Interpolators;
using UnityEngine;

using Zenmetor.ContractKiller3.Model;
using Zenmetor.ContractKiller3.Game.Server;

namespace Zenmetor.ContractKiller3
{
	public class IntelPlate : MonoBehaviour
	{
		public GameObject CollectAll;
		public LabelLocalization BossInfo;
		public GameObject IntelBarsContainer;
		public UIWidget[] IntelBars;

		public GameObject IconBossFoundAvailable;
		public GameObject IconBossFoundUnavailable;
		public GameObject IconBossKilled;

		public GameObject AnimatedIntel;

		private UIAnimationList _animations = new UIAnimationList();
		private ChapterRef _chapter;
		private MissionRef _lastCompletedMission;
		/// <summary>
		/// Starts as true, so the Show call inside Init does nothing unless Hide has run.
		/// </summary>
		private bool _isShown = true;
		private Vector3 _localPos;

		private void Awake()
		{
			_localPos = transform.localPosition;
		}

		public void Init(ChapterRef currentChapter, MissionRef lastCompletedMission, List<CompletedMissionData> completedMissionsExceptLast)
		{
			_chapter = currentChapter;
			_lastCompletedMission = lastCompletedMission;
			// A null last mission means the full completed list from player data is used.
			List<CompletedMissionData> completedMissions = lastCompletedMission != null ? completedMissionsExceptLast : Env.play.rules.gameState.PlayerData.CompletedMissions_02;

			IEnumerable<MissionRef> missionsInChapter = Env.play.reference.GetAll<MissionRef>().Where(m => m.chapter_ref == currentChapter);
			// Each chapter needs a boss mission, because First throws when none matches.
			MissionRef boss = missionsInChapter.First(m => m.mission_type == MissionType.boss);
			int totalIntelInChapter = missionsInChapter.Sum(m => m.intel);
			// Intel counts only for missions found in the chosen completed list.
			int collectedIntel = missionsInChapter.Where(m => m.intel > 0 && Env.play.rules.IsMissionCompleted(m.id, completedMissions)).Sum(m => m.intel);

			SetupIntelBar(collectedIntel, totalIntelInChapter);

			bool proMissionShown = Env.play.IsMissionShown(boss.id, completedMissions);
			bool proMissionAvailable = Env.play.rules.IsMissionRequirementsMet(boss.id);
			bool proMissionFinished = Env.play.rules.IsMissionCompleted(boss.id, completedMissions);

			IntelBarsContainer.SetActive(false);
			CollectAll.SetActive(false);

			IconBossFoundAvailable.SetActive(false);
			IconBossFoundUnavailable.SetActive(false);
			IconBossKilled.SetActive(false);

			string infoText = String.Empty;
			// Three states are possible: boss killed, boss shown with its requirements met, or
			// anything else. CollectAll appears only while the boss is not yet shown.
			if (proMissionFinished)
			{
				IconBossKilled.SetActive(true);
				infoText = Strings.GetString("LID_BOSS_KILLED");
			}
			else if (proMissionShown && proMissionAvailable)
			{
				IconBossFoundAvailable.SetActive(true);
				IntelBarsContainer.SetActive(true);
				infoText = Strings.GetString("LID_BOSS_FOUND");
			}
			else
			{
				CollectAll.SetActive(!proMissionShown);
				IconBossFoundUnavailable.SetActive(true);
				IntelBarsContainer.SetActive(true);
				infoText = Strings.GetString("LID_BOSS_FOUND");
			}


			// The text is animated only when it actually changes, so repeated Init calls do not
			// replay the effect.
			if (BossInfo.nonLocalizedText != infoText)
			{
				UIAnimationPresets.SetTextAndAnimate(BossInfo, infoText, 0.3f, 0.1f, 1f);
			}

			Show();
		}

		/// <summary>
		/// Bar i is visible when i &lt; total and opaque when i &lt; now. For example, now 2 and
		/// total 4 on five bars give alphas 1, 1, 0.3, 0.3, 0.3, and only the last bar is hidden.
		/// </summary>
		private void SetupIntelBar(int now, int total)
		{
			foreach (UIWidget intelBar in IntelBars)
			{
				intelBar.alpha = now > 0 ? 1f : 0.3f;
				intelBar.gameObject.SetActive(total > 0);
				now--;
				total--;
			}
		}

		public void Show()
		{
			Show(0f);
		}

		public void Show(float delay)
		{
			if (_isShown) return;

			gameObject.SetActive(true);
			NGUITools.AddMissingComponent<UIAnimationMoveAbsolute>(gameObject).Setup(offScreenPos,  _localPos, delay, 0.5f, EasingType.CircularOut).ForcePlay();
			_isShown = true;
		}

		public void Hide()
		{
			if (!_isShown) return;

			NGUITools.AddMissingComponent<UIAnimationMoveAbsolute>(gameObject).Setup(_localPos, offScreenPos, 0f, 0.5f, EasingType.CircularOut).ForcePlay(() => gameObject.SetActive(false));
			_isShown = false;
		}
	
		public void TryPlayAnimation(MissionNodePlate completedMissionNode)
		{
			_animations.Clear();

			// Only a mission from this plate's chapter triggers the animation.
			if (_lastCompletedMission != null && _lastCompletedMission.chapter_ref == _chapter)
			{
				if (_lastCompletedMission.intel > 0)
				{
					UIWidget barToFill = null;
					// The target is the first bar that is not opaque, which relies on Init having
					// drawn the pre-mission state.
					foreach (UIWidget intelBar in IntelBars)
					{
						if (intelBar.alpha < 1f)
						{
							barToFill = intelBar;
							break;
						}
					}

					if (barToFill != null)
					{
						AnimatedIntel.SetActive(true);
						// Converts the node's world position into the flyer's parent space, so the
						// move starts over the node.
						Vector3 localTo = AnimatedIntel.transform.parent.InverseTransformPoint(completedMissionNode.transform.position);
						// The timeline runs as follows: scale 1 to 3 over 0.8 seconds; from 1.3
						// seconds, scale back and fly to the bar over 1.3 seconds; from 2.6
						// seconds, a looping pulse.
						_animations.Add(AnimatedIntel.AddComponent<UIAnimationScaleAbsolute>().Setup(1f, 3f, 0f, 0.8f, EasingType.CircularOut).Play());
						_animations.Add(AnimatedIntel.AddComponent<UIAnimationScaleAbsolute>().Setup(3f, 1f, 0f, 1.3f, EasingType.ExponentialOut).SetDelayBeforeStart(1.3f).Play());
						_animations.Add(NGUITools.AddMissingComponent<UIAnimationMoveAbsolute>(AnimatedIntel).Setup(localTo, barToFill.transform.localPosition, 1.3f, 1.3f, EasingType.ExponentialOut).Play());
						_animations.Add(AnimatedIntel.AddComponent<UIAnimationScaleAbsolute>().Setup(1f, 1.2f, 0f, 0.5f, EasingType.CircularIn).SetLoopParameters(true, false).SetDelayBeforeStart(2.6f).Play());
						// When the longest animation, as reported by GetLongest, finishes, the
						// flyer is hidden, the plate is redrawn with current progress, and the
						// boss icon pops in.
						_animations.GetLongest().onFinish = () =>
						{
							AnimatedIntel.SetActive(false);
							Init(_chapter, null, null);

							// Picks whichever found icon Init activated. It is null when the boss
							// is killed, so no pop is played.
							GameObject bossStatusIcon = IconBossFoundAvailable.activeSelf ? IconBossFoundAvailable : IconBossFoundUnavailable.activeSelf ? IconBossFoundUnavailable : null;
							if (bossStatusIcon != null)
							{
								NGUITools.AddMissingComponent<UIAnimationScaleAbsolute>(bossStatusIcon).Setup(2f, 1f, 0f, 0.5f, EasingType.CircularOut).Play();
								NGUITools.AddMissingComponent<UIAnimationAlpha>(bossStatusIcon).Setup(0f, 1f, 0f, 0.5f, EasingType.Linear).Play();
							}
						};
					}
				}
				else if (_lastCompletedMission.mission_type == MissionType.boss)
				{
					// A boss mission without intel still redraws the plate to show the kill.
					Init(_chapter, null, null);
				}
			}
		}

		public bool IsAnimating()
		{
			return _animations.IsPlaying();
		}

		private Vector3 offScreenPos
		{
			get { return _localPos + new Vector3(-600f, 0f, 0f); }
		}
	}
}
