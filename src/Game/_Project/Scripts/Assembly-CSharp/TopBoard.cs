/*
 * Runs the top HUD bar: level and experience bar, three currency counters, energy timer, title and
 * back button. Each screen calls Init to set the title and back action. The first Init also plays
 * the entry slide and fade if the UI animation level allows. Start pulls the current values and
 * subscribes to game messages that push later changes. OnDestroy unsubscribes and clears the
 * Android main-menu flag that Init sets. Values are read from Env only after the game services
 * have started.
 */
using Zenmetor.Localization;
using zenmetor;
using Zenmetor;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.UIAnimation;
using Zenmetor.ContractKiller3.Server;
using Zenmetor.ContractKiller3.Game.Server;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;

namespace Zenmetor
{
	namespace ContractKiller3
	{
		public class TopBoard : MonoBehaviour
							  , Message.ISubscriber
							  , MessageBaseUpgraded.ISubscriber
							  , MessageCountableAmountChanged.ISubscriber
							  , MessageEnergyChanged.ISubscriber
							  , MessageEnergyRestoreTimeRemaining.ISubscriber
							  , MessageExperienceChanged.ISubscriber
		{
			public LabelLocalization LvlLabel;
			public UISlider ExpProgressBar;
			public LabelLocalization Title;
			public LabelLocalization SoftCurrencyLabel;
			public LabelLocalization HardCurrencyLabel;
			public LabelLocalization ThirdCurrencyLabel;
			public LabelLocalization ThirdCurrencyMaxLabel;
			public GameObject ThirdCurrencyIcon;
			public UISlider ThirdCurrencyBar;
			public UITimerLabel EnergyTimer;
			public GameObject BackButton;

			public LockableButton BankButton;

			/// <summary>
			/// While false, the back action is cleared, the button is hidden and OnBackTapped does
			/// nothing.
			/// </summary>
			private bool _backButtonEnabled = false;
			private Action _onBackEvent;
			/// <summary>
			/// Makes the entry animation play only on the first Init of this instance.
			/// </summary>
			private bool _activated = false;

			public void Init(Action onBack, string titleLid)
			{
				// Re-enables the back button before the action is set, so a null onBack simply
				// hides the button.
				SetBackButtonEnabled(true);
				SetBackAction(onBack);
				SetTitle(titleLid);
           		UpdateExp();

				if(!_activated)
				{
					_activated = true;
					// A level of 0 skips the entry animations entirely.
					if(Env.qualitySettings.Quality.currentQuality.uiAnimationsLod > 0)
					{
						var startAnimation = NGUITools.AddMissingComponent<UIAnimationMoveHere>(gameObject);
						startAnimation.Setup(0f, 180f, 0f, 0.5f, Zenmetor.UIAnimation.Interpolators.EasingType.CircularOut);
						startAnimation.ForcePlay();

						var startAlphaAnimation = NGUITools.AddMissingComponent<UIAnimationAlphaPanel>(gameObject);
						startAlphaAnimation.Setup(0f, 1f, 0f, 0.3f, Zenmetor.UIAnimation.Interpolators.EasingType.Linear);
						startAlphaAnimation.ForcePlay();
					}
				}

				BankButton.SetLocked(TutorialProps.BankDisabled);

				CustomAndroidUtils.inMainMenu = true;

				// The timer shows only when both online flags are set.
				// OnEnergyRestoreTimeRemaining applies the same check.
				EnergyTimer.gameObject.SetActive(Boot.online && Env.Online);
            }

			/// <summary>
			/// Enabling does not show the button again. Its visibility changes only through
			/// SetBackAction.
			/// </summary>
			public void SetBackButtonEnabled(bool buttonEnabled)
			{
				_backButtonEnabled = buttonEnabled;
				if(!_backButtonEnabled)
				{
					SetBackAction(null);
				}
			}

			public void SetBackAction(Action onBack)
			{
				_onBackEvent = onBack;

				var active = _onBackEvent != null;

				if(!_backButtonEnabled)
				{
					active = false;
				}

				BackButton.SetActive(active);
			}

			public void SetTitle(string titleLid)
			{
				Title.nonLocalizedText = Strings.GetString(titleLid);
			}

			public static void OpenBank()
			{
				BankDialog.Create();
			}

			private void Start()
			{
				UpdateSC();
				UpdateHC();
   				UpdateTC();
    			UpdateEnergy();
   				UpdateExp();

				GameMessenger.Get<MessageCountableAmountChanged>().Subscribe(this);
				GameMessenger.Get<MessageEnergyChanged>().Subscribe(this);
				GameMessenger.Get<MessageEnergyRestoreTimeRemaining>().Subscribe(this);
           		GameMessenger.Get<MessageExperienceChanged>().Subscribe(this);
				GameMessenger.Get<MessageBaseUpgraded>().Subscribe(this);
			}

			private void OnDestroy()
			{
				CustomAndroidUtils.inMainMenu = false;
				GameMessenger.UnsubscribeFromAll(this);
			}

			public void OnBackTapped()
			{
				if(_backButtonEnabled)
				{
					// Has no null check. The button is visible only when an action is set and the
					// board is enabled.
					_onBackEvent();
				}
	        }

			public void OnCountableAmountChanged(string id, int amount)
			{
				// Uses the pushed amount directly, and ignores ids of any other currency.
				if(id == CountableItem.id(CountableItem.Type.sc))
					UpdateSC(amount);
				else if(id == CountableItem.id(CountableItem.Type.hc))
					UpdateHC(amount);
				else if(id == CountableItem.id(CountableItem.Type.tc))
					UpdateTC(amount);
			}

			public void OnEnergyChanged(int amount)
			{
				UpdateEnergy(amount);
			}

			public void OnEnergyRestoreTimeRemaining(int time)
			{
				if(!Boot.online || !Env.Online)
				{
					return;
				}

				// Negative times leave the timer unchanged.
				if(time >= 0)
				{
					EnergyTimer.UpdateTimer(time);
				}
			}

			public void OnExperienceChanged(int exp)
			{
				UpdateExp();
			}

			public void OnBaseUpgraded()
			{
				// UpdateTC also redraws the bar and the max label from maxVaultForSupply, so it
				// runs again after a base upgrade.
				UpdateTC();
			}

			public void OnEnergyPressed()
			{
				if(!TutorialProps.IgnoreEnergyButton)
				{
					// If CheckOnlineRestart returns true, no energy dialog opens.
					if(Env.CheckOnlineRestart())
						return;
					EnergyDialog.Create();
				}
			}

			public void OnPlusPressed()
			{
				OpenBank();
			}

			private void UpdateExp()
			{
				// Before game services start, the bar shows level -1 with half progress as
				// placeholders.
				int level = -1;
				float progress = 0.5f;
				if(Env.flags.Has(EnvFlags.GameServicesStarted))
				{
					level = Env.play.rules.GetPlayerLevel();
					progress = Env.play.GetLevelProgress();
				}

				ExpProgressBar.value = progress;
				LvlLabel.nonLocalizedText = Strings.GetStringFormat("LID_PLAYER_LEVEL", new object[]{level});
			}

			private void UpdateSC()
			{
				// Before game services start, the label keeps its current text.
				if(Env.flags.Has(EnvFlags.GameServicesStarted))
					UpdateSC(Env.play.rules.SoftCurrency);
			}

			private void UpdateHC()
			{
				if(Env.flags.Has(EnvFlags.GameServicesStarted))
					UpdateHC(Env.play.rules.HardCurrency);
			}

			private void UpdateTC()
			{
				if(Env.flags.Has(EnvFlags.GameServicesStarted))
					UpdateTC(Env.play.rules.ThirdCurrency);
			}

			private void UpdateEnergy()
			{
				if(Env.flags.Has(EnvFlags.GameServicesStarted))
					UpdateEnergy(Env.play.rules.GetEnergy());
			}

			private void UpdateSC(int amount)
			{
				UIAnimationPresets.SetCountAndAnimate(SoftCurrencyLabel, amount, f => f.ToString("n0"));
			}


			private void UpdateHC(int amount)
			{
				UIAnimationPresets.SetCountAndAnimate(HardCurrencyLabel, amount, f => f.ToString("n0"));
			}

			private void UpdateTC(int amount)
			{
				UIAnimationPresets.SetCountAndAnimate(ThirdCurrencyLabel, amount, 0.3f, 1f, f => f.ToString("n0"));
				// Fill fraction of the vault: for example 250 of 1000 gives 0.25. The float cast
				// avoids integer division, which would give 0.
				UIAnimationPresets.SetValueAndAnimate(ThirdCurrencyBar, (float)amount / (float)Env.supplyCollector.maxVaultForSupply, 0.3f, 1f);
				UIAnimationPresets.SetCountAndAnimate(ThirdCurrencyMaxLabel, Env.supplyCollector.maxVaultForSupply, 0.3f, 1f, f => f.ToString("n0"));
			}

			private void UpdateEnergy(int amount)
			{
				// Only the full case writes text here. Below the maximum, the label is left to the
				// timer updates.
				var isMax = amount >= Env.play.rules.GetMaxEnergy();
				if(isMax)
				{
					EnergyTimer.Label.nonLocalizedText = Strings.GetString("LID_FULL");
				}
			}
		}
	}
}
