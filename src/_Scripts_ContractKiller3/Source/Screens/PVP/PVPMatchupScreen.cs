/*
 * Shows one PVP opponent found by matchmaking and lets the player either pay to search again or
 * start the duel. Setup takes a find-opponent response, fills the opponent, reward and button
 * panels, and keeps the response for the mission builders. OnActivate loads the lock duration and
 * hard-fight coefficient from reference data and starts an expiry timer, which Update turns into a
 * dialog that sends the player back. OnFindNext and OnAttack both clear that timer and are gated
 * by _startingAttack, which only OnActivate resets. An attack plays the start-fight animation in a
 * coroutine, then builds either a regular PVP mission or a walled-garden-bot PVP mission and
 * starts the game.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;
using Zenmetor.UIAnimation;
using Zenmetor.Localization;
using Zenmetor.QA;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.ContractKiller3.Game.Server;


namespace Zenmetor.ContractKiller3
{
	/// <summary>
	/// PVP matchup screen.
	/// </summary>
	public class PVPMatchupScreen : BaseScreen
	{
		public LabelLocalization RangeTitle;

		public GameObject ShortRangeIcon;
		public GameObject LongRangeIcon;
		public WidgetsCenterer RangeTitleCenterer;

		public LabelLocalization RewardValue;

		public LabelLocalization PlayerName;
		public LabelLocalization PlayerVictoryPointsValue;
		public LabelLocalization PlayerAttackPower;
		public ItemStarsPlate PlayerStarsPlate;

		public StoreBuyButton FindNewTargetButton;
		public GameObject FindNewTargetButtonWithPriceBlock;
		public GameObject FindNewTargetButtonWithoutPriceBlock;

		public LabelLocalization EnemyName;
		public LabelLocalization EnemyVictoryPointsValue;
		public LabelLocalization EnemyAttackPower;
		public LabelLocalization EnemyAttackPowerTitle;
		public ItemStarsPlate EnemyStarsPlate;
		public GameObject RedBorder;

		public LabelLocalization AttackButtonLabel;
		public GameObject AttackWithPrice;
		public GameObject AttackWithoutPrice;

		/// <summary>
		/// Gets the top panel title.
		/// </summary>
		/// <value>The top panel title.</value>
		public override string TopPanelTitle 
		{ 
			get { return Strings.LID_PVP_MATCHUP_SCREEN_TITLE; }
		}

        /// <summary>
        /// Gets the bottom board category.
        /// </summary>
        /// <value>The bottom board category.</value>
        public override BottomBoard.Category BottomBoardCategory
        {
            get { return BottomBoard.Category.None; }
        }

		public UIAnimation.UIAnimationAutoPlay NewTargetAnimations;
		public UIAnimation.UIAnimationAutoPlay StartFightAnimations;

		public Color HardFightColor;
		public Color NormalFightColor;


		public GameObject Blocker;

		/// <summary>
		/// Chosen in SetupOpponentPanel. While it is null, OnAttack shows an error dialog instead
		/// of starting a duel.
		/// </summary>
		Model.PlayerWeaponRef bestPlayerWeapon = null;

		/// <summary>
		/// Holds the last response passed to Setup. GoToPvPOpponent and GoToPvPBot read the
		/// opponent stats and room set from it, so Setup must have run before an attack.
		/// </summary>
		Cmd_findOpponent.Response _response = null;

		/// <summary>
		/// An opponent whose power is above the player's power times this value makes the fight
		/// count as hard.
		/// </summary>
		float _powerCoeffForHardFight = 0f;

		float _menuLockDuration = 0f;
		/// <summary>
		/// Real-time moment when the shown opponent expires. A value of 0 means no expiry is
		/// pending, and Update checks for that.
		/// </summary>
		float _screenValidUntil = 0f;

		/// <summary>
		/// Returning true keeps this screen instance between visits, so fields such as _response
		/// and _startingAttack persist and OnActivate has to reset whatever must start fresh.
		/// </summary>
		public override bool IsCached()
		{
			return true;
		}
		
		/// <summary>
		/// Called when screen activated.
		/// </summary>
		protected override void OnActivate()
		{
			// Re-arms attacks. Once OnAttack sets this flag, nothing clears it before the next
			// activation.
			_startingAttack = false;
			// The hard-fight check in SetupOpponentPanel uses the coefficient loaded here.
			_menuLockDuration = RefUtils.GetFloat(Env.play.reference, "attack_lock_duration_menu");
			_powerCoeffForHardFight = RefUtils.GetFloat(Env.play.reference, Strings.power_coeff_for_hard_pvp);
			SetupPlayerPanel();

			UpdateScreenValidTime();
		}

		Model.CountableItem.Type _currency;
		int _price;

		public void Setup(Cmd_findOpponent.Response response)
		{
			_currency = Env.play.rules.GetPvpFindCurrency();
			_price = Env.play.rules.GetPvpFindPrice();
			// The button calls OnFindNext when pressed. Only one of the two price blocks is shown,
			// and the free block is the one shown when the price is 0.
			FindNewTargetButton.InitRegular(_currency, _price, 0, OnFindNext);
			FindNewTargetButtonWithoutPriceBlock.SetActive(_price == 0);
			FindNewTargetButtonWithPriceBlock.SetActive(_price > 0);

			SetupAttackButton();
			_response = response;
			SetupOpponentPanel(_response.opponentStats, _response.duelData.opponentRoomSetId);
			Game.Server.DuelResultData result = _response.duelData.resultSelf;
			// The reward shown is the sum of both win rewards; for example, 40 vault plus 10
			// supply shows 50.
			SetupRewardPanel(result.tcVaultRewardWin + result.tcSupplyRewardWin);
            
            this.NewTargetAnimations.Play();

            // When a walled-garden bot is current, the find button is hidden and attack is the
            // only action left.
            if (Env.play.rules.GetCurrentWalledGardenBot() != null)
            {
                this.FindNewTargetButton.gameObject.SetActive(false);
            }
            else
            {
                this.FindNewTargetButton.gameObject.SetActive(true);
            }
		}

		void Start()
        {
            // Runs once when the component starts. Because the screen is cached, it does not run
            // again on later visits.
            this.NewTargetAnimations.collectedAnimations.ForEach(a => { a.SetSkipFrame(2); });
        }

		void Update()
		{
			if (_screenValidUntil > 0 && Time.realtimeSinceStartup > _screenValidUntil)
			{
				// The deadline is zeroed before the dialog is created, so the dialog fires only
				// once. Its OK button goes back to the previous screen.
				_screenValidUntil = 0f;

				StandardDialog.CreateOK(
					Strings.GetString(Strings.LID_LOCK_EXPIRED_TITLE),
					Strings.GetString(Strings.LID_LOCK_EXPIRED_MESSAGE),
					ScreensManager.Instance.GoBack
				);
			}
		}

		public void OnFindNext()
		{
			// Stops the expiry dialog while a new search runs. OnOpponentFound restarts the timer
			// when an opponent arrives.
			_screenValidUntil = 0f;

			if (_startingAttack)
			{
				return;
			}

			Env.gameAnalytics.PROG__MATCH_MAKING(false);
			Env.netflow.DisableAutoResolver();
			DialogWait.ShowModal();
			// TryToFindOpponent calls the first callback with the currency, price and conversion
			// flag to charge, or the second callback when money is short. Both paths hide the wait
			// dialog and re-enable the auto resolver that was disabled above.
			Env.play.TryToFindOpponent(
				(currency, price, withConversion) =>
				{
					Env.play.FindOpponent(null, currency, price, withConversion, response =>
					{
						OnOpponentFound(response);
						DialogWait.HideModal();
						Env.netflow.EnableAutoResolver();
					});
				},
                () =>
                {
                    // Если not enough money, то не надо отображать диалог/переходить на следующий скрин
                    DialogWait.HideModal();
                    Env.netflow.EnableAutoResolver();
                    Env.gameAnalytics.PROG__MATCH_MAKING_FAIL(Analytics.Calculator.FindOpponentFailReason.NOT_ENOUGH_MONEY);
                });
		}

		bool _startingAttack = false;

		public void OnAttack()
		{
            if(Env.CheckOnlineRestart())
                return;

			// Checked before the _startingAttack guard, so a missing weapon shows the error on
			// every tap.
			if (bestPlayerWeapon == null)
			{
				NetworkErrorDialog.Create(
					Strings.GetString(Strings.LID_CN_ERROR_TITLE),
					Strings.GetString("glucn_not_find_weapon"),
					ErrorDialogType.Close,null
					);
				return;
			}

			if (_startingAttack)
			{
				return;
			}

			// From here the attack is committed: the expiry timer is cleared, and later taps
			// return at the guard above.
			_screenValidUntil = 0f;

			_startingAttack = true;

			// The handler runs at most once per assignment, because it is cleared right after it
			// is invoked.
			if (OneTimeAttackHandler != null)
			{
				OneTimeAttackHandler.Invoke();
				OneTimeAttackHandler = null;
			}

			ScreensManager.StartFrom<PVPLandingScreen>();
			Env.netflow.DisableAutoResolver();
			DialogWait.ShowModal();

		    // A bot fight skips StartDuel, so the wait dialog is hidden at once. In the other
		    // branch, StartDuel's completion callback hides it and then starts the same coroutine.
		    if (Env.play.rules.GetCurrentWalledGardenBot() != null)
		    {
		        DialogWait.HideModal();

		        this.StartCoroutine(
		            this.StartFightCoroutine(
		                () => { this.GoToPvPBot(); })
		            );
		    }
		    else
		    {
		        Env.play.StartDuel(null, () =>
		        {
		            DialogWait.HideModal();

		            this.StartCoroutine(
		                this.StartFightCoroutine(
		                    () => { this.GoToPvPOpponent(); })
		                );
		        }
                );
		    }

		}

        /// <summary>
        /// Optional callback run once at the start of the next attack, then cleared.
        /// </summary>
        public Action OneTimeAttackHandler = null;

		void OnOpponentFound(Cmd_findOpponent.Response response)
		{
			// A response without opponent stats means no opponent was found. The dialog shown in
			// that case goes back.
			if (response.opponentStats == null)
			{
				Env.gameAnalytics.PROG__MATCH_MAKING_FAIL(Analytics.Calculator.FindOpponentFailReason.NOT_FOUND);
				ShowNotFoundDialog();
            }
			else
			{
				Setup(response);
				UpdateScreenValidTime();
			}
		}

		void UpdateScreenValidTime()
		{
			// Example: a lock duration of 60 at real time 100 gives a deadline of 160. During a
			// tutorial the deadline is set to 0, so the screen never expires.
			_screenValidUntil = Time.realtimeSinceStartup + _menuLockDuration;
			if(TutorialProps.InProgress) _screenValidUntil = 0f;
		}

		static bool FreeAttack()
		{
			return TutorialProps.PVPIsFree;
		}

		void SetupAttackButton()
		{
			if (FreeAttack())
			{
				AttackWithPrice.SetActive(false);
				AttackWithoutPrice.SetActive(true);
			}
			else
			{
				AttackWithPrice.SetActive(true);
				AttackWithoutPrice.SetActive(false);
				// A paid attack always shows a cost label of 1.
				AttackButtonLabel.nonLocalizedText = "1";
			}
		}

		IEnumerator StartFightCoroutine(Action startAction)
		{
            Blocker.SetActive(true);

            //prevent caching live data before battle
            DisableCaching();

            StartFightAnimations.Play();

            // Waits one frame at a time until the animation stops, so the action runs only after
            // the animation has finished.
            while (StartFightAnimations.IsPlaying())
                yield return new WaitForEndOfFrame();

			startAction.Invoke();
		    yield return null;
		}

		void ShowNotFoundDialog()
		{
			StandardDialog.CreateOK(
				Strings.GetString(Strings.LID_CANNOT_FIND_OPPONENT_TITLE),
				Strings.GetString(Strings.LID_CANNOT_FIND_OPPONENT_MESSAGE),
				ScreensManager.Instance.GoBack
			);
		}

		void GoToPvPOpponent()
		{
			// Resolves the opponent's upgrade ids into reference records for the opponent's unit
			// set before the base is built.
			var upgrades = InventoryUtils.GetUpgradesRef<BaseUpgradeRef>(Env.play.reference, _response.opponentStats.baseData.Upgrades, _response.opponentStats.baseData.UnitSetId);
			PrototypeGame.Mission = MissionDescriptor.CreatePVP(
				new BaseDescriptor(_response.duelData.opponentRoomSetId, _response.opponentStats.baseData.UnitSetId, upgrades, _response.opponentStats.level),
				_response.opponentStats.weapons,
				_response.opponentStats.weaponUpgrades,
				false
				);
			Env.gameAnalytics.PROG__MISSION_STARTED__PVP(_response.opponentStats.victoryPoints);
			PrototypeGame.Start();
		}

        void GoToPvPBot()
        {
            // The bot base gets empty upgrade and weapon-upgrade lists, and the rules' current bot
            // id is passed in their place.
            PrototypeGame.Mission = MissionDescriptor.CreatePVPWalledGarden(
                new BaseDescriptor(_response.duelData.opponentRoomSetId, _response.opponentStats.baseData.UnitSetId, new List<BaseUpgradeRef>(), _response.opponentStats.level),
                _response.opponentStats.weapons,
                new List<string>(),
                Env.play.rules.GetCurrentWalledGardenBot().id
                );
            PrototypeGame.Start();
        }

		void SetupPlayerPanel()
		{
            this.PlayerName.nonLocalizedText = Env.play.rules.gameState.nickname;
            this.PlayerVictoryPointsValue.nonLocalizedText = Env.play.rules.gameState.pvpWinPoints.ToString();
		}

		void SetupOpponentPanel(OpponentStats opponentStats, string opponentRoomSetId)
		{
			// The name is also stored in static data, outside this screen.
			Env.staticData.OpponentName = opponentStats.name;
			EnemyName.nonLocalizedText = opponentStats.name;
			EnemyVictoryPointsValue.nonLocalizedText = opponentStats.victoryPoints.ToString();

			var baseUnitSet = Env.play.reference.Get<BaseUnitSetRef>(opponentStats.baseData.UnitSetId);
			var baseRoomSet = Env.play.reference.Get<BaseRoomSetRef>(opponentRoomSetId);
			// Range depends only on the first room set's first weapon: Assault means short range,
			// and any other weapon means long range.
			var opponentWeaponType = baseRoomSet.roomSets.First().Weapon1;
			bool shortRange = opponentWeaponType == WeaponType.Assault;
			var upgrades = InventoryUtils.GetUpgradesRef<BaseUpgradeRef>(Env.play.reference, opponentStats.baseData.Upgrades, baseUnitSet.id);
			var baseDescriptor = new BaseDescriptor(opponentRoomSetId, opponentStats.baseData.UnitSetId, upgrades);
			var opponentAttackPower = 0;

            var currentWalledGardenBot = Env.play.rules.GetCurrentWalledGardenBot(); 
            if (currentWalledGardenBot == null)
            {
                opponentAttackPower = Mathf.RoundToInt(baseDescriptor.power);
            }
            else
            {
                // A bot's fixed power replaces the computed base power, and a bot is shown with 1
                // star.
                opponentAttackPower = currentWalledGardenBot.power;
            }

			EnemyAttackPower.nonLocalizedText = opponentAttackPower.ToString();
            EnemyStarsPlate.SetCount(currentWalledGardenBot != null ? 1 : baseDescriptor.Tier);

			SetupRangePanel(shortRange);

			// The candidates depend on range: Assault and Rifle for short range, Pistol and SMG
			// for long range.
			var shortRangeWeapon = Env.play.rules.GetEquippedWeaponByType(shortRange ? WeaponType.Assault : WeaponType.Pistol);
			var longRangeWeapon = Env.play.rules.GetEquippedWeaponByType(shortRange ? WeaponType.Rifle : WeaponType.SMG);
			// && binds before ||, so the first candidate wins only if the second is missing, or
			// the first exists with strictly higher power. Example: Assault 120 against Rifle 100
			// picks Assault; 100 against 100 picks Rifle; if both are missing the result is null.
			bestPlayerWeapon = longRangeWeapon == null || shortRangeWeapon != null && Env.play.GetPower(shortRangeWeapon) > Env.play.GetPower(longRangeWeapon) ? shortRangeWeapon : longRangeWeapon;
			
			int playerAttackPower = bestPlayerWeapon == null ? 0 : Env.play.GetPower(bestPlayerWeapon);
			PlayerAttackPower.nonLocalizedText = playerAttackPower.ToString();
			PlayerStarsPlate.SetCount(bestPlayerWeapon);

			// Example: with a coefficient of 1.2 and player power 100, the threshold is 120, so
			// opponent power 130 is hard and 120 is not. With no weapon the player power is 0, and
			// any positive opponent power counts as hard.
			bool hardFight = opponentAttackPower > playerAttackPower * _powerCoeffForHardFight;
			RedBorder.SetActive(hardFight);
			EnemyName.label.color = hardFight ? HardFightColor : NormalFightColor;
			EnemyAttackPowerTitle.label.color = hardFight ? HardFightColor : NormalFightColor;
			EnemyAttackPower.label.color = hardFight ? HardFightColor : NormalFightColor;
		}

		void SetupRewardPanel(int currency)
		{
			RewardValue.nonLocalizedText = currency.ToString();
		}

		void SetupRangePanel(bool shortRange)
		{
			ShortRangeIcon.SetActive(shortRange);
			LongRangeIcon.SetActive(!shortRange);
			RangeTitle.nonLocalizedText = shortRange ? Strings.GetString(Strings.LID_SHORT_RANGE_ASSAULT) : Strings.GetString(Strings.LID_LONG_RANGE_ASSAULT);
			// Centering runs after the title text is set, so it works from the new text.
			RangeTitleCenterer.Center();
		}
	}
}
