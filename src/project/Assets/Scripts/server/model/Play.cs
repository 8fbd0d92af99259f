/*
 * Sits between the screens and the PlayRules model. It builds the Reference tables and the game
 * state, then offers actions for missions, duels, store purchases, upgrades, supply collection,
 * settings and in-app purchases. Most actions change `rules` locally and send a matching Env.cgs
 * command. Some change nothing until the server answers, and several wrap the exchange in
 * DialogWait, a flush of Env.netflow's queue and EnableAutoResolver. PlayRules calls back into the
 * On... methods, which turn model changes into GameMessenger messages. Finish flows chain the
 * result, level-up and event-reward dialogs and end in FinalizeMission, and store-visibility and
 * VIP-goal queries read `reference` and `rules.gameState`, which must both be assigned before most
 * members work.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;

using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.ContractKiller3.GameplayController;

using Zenmetor.JSON;
using Zenmetor.Plugins.AStore;
using Zenmetor.SoundManager;
using Zenmetor.Localization;
using LZ4;
using zenmetor.Gluon;
using static AGlucnTools;
using Zenmetor.QualityManager;

namespace Services
{
	/// <summary>
	/// The boundary where the controller logic branches off and the model logic begins.
	/// </summary>
	public class Play : Service, IPlayRulesCallbackReceiver
	{
		/// <summary>
		/// Static, so it is shared by every instance for the whole process. ApplyGameSettings sets
		/// it after the SDK sound state has been copied into the settings once, so later settings
		/// changes keep the player's choice.
		/// </summary>
		public static bool setMusic = false;
		public static bool showNoticeOnceTime;

		/// <summary>
		/// PlayerPrefs key for a comma-separated list of store item ids whose upgrades were bought
		/// with a running timer. AddUpgradeWithTimer appends to it and
		/// UpdateUpgradesStartedWithTimer prunes it.
		/// </summary>
		private const string UPGRADE_STARTED_WITH_TIMER = "UPGRADE_STARTED_WITH_TIMER";
		/// <summary>
		/// PlayerPrefs key that StartMission and StartDuel reset to an empty string.
		/// </summary>
		private const string CVA_OFFER_ID = "cva_offer_id";

		/// <summary>
		/// Tables that almost every query and purchase reads. They must be set through
		/// AssignReference before AssignGameState, because versioning and the PlayRules constructor
		/// both receive this value.
		/// </summary>
		public Reference reference;
		/// <summary>
		/// Created only in AssignGameState. Members that read rules or rules.gameState fail with a
		/// null reference if they are called earlier.
		/// </summary>
		public PlayRules rules;
		/// <summary>
		/// Counts SyncLeaderboards requests since the last reset. FinishMission, FinishDuel and
		/// FinalizeMission set it back to 0, and SyncLeaderboards stops once it exceeds 10, so at
		/// most 11 requests go out between resets.
		/// </summary>
		private int leaderboardCount;

#region private fields
		/// <summary>
		/// Timeout passed to MarkMailAsRead when PVPEventLostDuel discards mail from an event other
		/// than the current one.
		/// </summary>
		private float GluonMailTimeout = 5f;
#endregion

#region initialization
		/// <summary>
		/// Parses the raw table bytes into a fresh Reference through a MemoryStream. The other
		/// overload then replaces the current reference as a whole; nothing is merged.
		/// </summary>
		public void AssignReference(byte[] referenceContent)
		{
			Reference Ref = new Reference();
			Ref.ParseTables(new MemoryStream(referenceContent));
			AssignReference(Ref);
		}

		/// <summary>
		/// Order matters. The state is first upgraded to the newest format using the current
		/// reference, then PlayRules is built with this object as its callback receiver, so later
		/// model changes come back through the On... methods. Settings are applied to sound and
		/// sensitivity, and finally the score is reported.
		/// </summary>
		public void AssignGameState(GameState gameState)
		{
			gameState = GameStateVersioning.ConvertToNewest(gameState, reference);

			rules = new PlayRules(reference, gameState, this);
			ApplyGameSettings(gameState.gameSettingsData);

			//Send score report
			ScoreReporter.ReportScore();
		}

		public void AssignReference(Reference referenceToAssign)
		{
			reference = referenceToAssign;
		}

		public void CacheAllReferences()
		{
			reference.postLoadProcess();
		}

		/// <summary>
		/// Any exception from RefreshEntities raises a Restart-type network error dialog through
		/// the watchdog. The bare `throw;` then rethrows the original exception with its stack
		/// trace, so the caller still sees the failure.
		/// </summary>
		public void RefreshAllReferences()
		{
			try
			{
				reference.RefreshEntities();
			}
			catch
			{
				NetworkErrorDesc error = new NetworkErrorDesc();
				error.printoutUI = "Error on validate overrides.";
				error.caption = Strings.GetParticularString("Dialog caption for network error", "NETWORK ERROR");
				error.message = Strings.GetParticularString("Dialog message for network error", "NETWORK ERROR HAS OCCURRED. CHECK YOUR INTERNET CONNECTION AND TRY AGAIN");
				error.dialogType = ErrorDialogType.Restart;
				Env.networkWatchdog.ErrorDispatch(error);
				throw;
			}
		}

		public GameState CloneState()
		{
			// Deep copy by round trip: the current state is encoded to JSON and decoded into a new
			// GameState, so editing the copy does not touch rules.gameState.
			return JSONCodec.Decode<GameState>(JSONCodec.Encode(rules.gameState, true));
		}
		#endregion

#region in-app
		/// <summary>
		/// Applies the purchase to the model first, so listeners of MessageIAPPurchaised already
		/// see the updated state.
		/// </summary>
		public void AddPurchaisedIAP(IAPRef iap)
		{
			rules.PurchaseIAP(iap);
			GameMessenger.Get<MessageIAPPurchaised>().Send();
		}
		#endregion

#region in-game callbacks
		/// <summary>
		/// Mutates the settings object it is given. In the two channels tested here, the first call
		/// in the process replaces both the sound and the music flag with the SDK's state, both on
		/// or both off. Later calls leave them alone because setMusic is already true.
		/// </summary>
		private void ApplyGameSettings(GameSettingsData settings)
		{
			if (AGlucnTools.Settings.GetChannel() == GlucnChannelType.Gc_OWN || AGlucnTools.Settings.GetChannel() == GlucnChannelType.Gc_Telecom)
			{
				if (!setMusic)
				{
					// 判断sdk有没有控制音效
					if (AGlucnTools.IAP.GetIsSdkSoundEnabled())
					{
						settings.SoundsEnabled = true;
						settings.MusicEnabled = true;
					}
					else
					{
						settings.SoundsEnabled = false;
						settings.MusicEnabled = false;
					}
					setMusic = true;
				}
			}

			GlucnDebug.LogError("settings.SoundsEnabled = " + settings.SoundsEnabled);
			GlucnDebug.LogError("settings.MusicEnabled = " + settings.MusicEnabled);
			// Volume is binary: an enabled flag maps to full volume 1.0 and a disabled one to 0.0,
			// with no level in between.
			SoundManager.Instance.VolumeMusic = (settings.MusicEnabled ? 1.0f : 0.0f);
			SoundManager.Instance.VolumeSounds = (settings.SoundsEnabled ? 1.0f : 0.0f);

			GameMessenger.Get<MessageSensitivityChanged>().Send(settings.SensivityLevel);
		}

		public void OnAddCountable(string itemId)
		{
			// Sends the item's new total from the inventory, not the amount just added.
			GameMessenger.Get<MessageCountableAmountChanged>().Send(itemId, rules.gameState.Inventory.GetCountableItemCount(itemId));
		}

		public void OnAddWeapon(string itemId)
		{
			// The weapon is registered with Env.player before the message goes out, so listeners
			// can already look it up there.
			Env.player.AddWeapon(reference, reference.Get<PlayerWeaponRef>(itemId));
			GameMessenger.Get<MessageWeaponAdded>().Send(itemId);
		}

		public void OnEquipItem(string itemId)
		{
			GameMessenger.Get<MessageItemEquipped>().Send(itemId);
		}

		public void OnCurrencyAmountChanged(CountableItem.Type currency, int newAmount)
		{
			// After broadcasting the new amount, a sequence waits one frame and then waits until a
			// ScreensManager exists and allows switching. Only then does it check pending VIP
			// rewards, which keeps reward dialogs from opening during a screen transition. Each
			// currency change starts its own sequence, and the check returns at once when nothing
			// is pending.
			GameMessenger.Get<MessageCountableAmountChanged>().Send(CountableItem.id(currency), newAmount);
			new ActionSequence(
				new ActionWait1Frame(),
				new ActionTrigger(() => ScreensManager.Instance != null && ScreensManager.Instance.IsSwitchEnabled),
				new ActionCall(CheckAndProcessPendingVIPEventRewards)
			).Start();
		}

		public void OnAddWatchdogItem(string itemId)
		{
			GameMessenger.Get<MessageWatchdogItemAdded>().Send(itemId);
		}
		#endregion

#region in-game
		public void StartMission(string id)
		{
			PlayerPrefs.SetString(CVA_OFFER_ID, string.Empty);

			// GameplayRunning is set right away, before the server answers. rules.StartMission
			// runs only inside the response callback, using server time.
			Env.flags.Set(EnvFlags.GameplayRunning);
			Env.cgs.SendCmd_startMission(
					new Cmd_startMission.Request.Parameters(){missionID = id},
					(Cmd_startMission.Response s) =>
					{
						rules.StartMission(id, Env.serverTime.UtcNow);
						// The energy message is sent only for missions whose reference is a
						// PVPWalledGardenBotRef.
						if (reference.Get<MissionRef>(id) is PVPWalledGardenBotRef)
						{
							GameMessenger.Get<MessageEnergyChanged>().Send(rules.gameState.PlayerData.EnergyBars);
						}

						if (PrototypeGame.Mission != null && PrototypeGame.Mission.IsPVP)
						{
							Env.gameAnalytics.PROG__MISSION_STARTED__PVP(0);
						}
						else
						{
							Env.gameAnalytics.PROG__MISSION_STARTED();
						}
					});
		}

		/// <summary>
		/// Completes the mission requested by StartMission.
		/// </summary>
		/// <param name="missionResult">Mission result (internal state).</param>
		public void FinishMission(MissionResult missionResult)
		{
			// PrototypeGame.Mission must still be set here. OnFinishMissionCommandComplete clears
			// it only after the server answers.
			GlucnDebug.LogError("FinishMission missionResult.win = " + missionResult.win+" isPVP = " + PrototypeGame.Mission.IsPVP);
			leaderboardCount = 0;
			if (PrototypeGame.Mission.IsPVP)
			{
				// An offline PVP finish is forced to a loss before any counters or the server
				// request see it, and a toast tells the player the result was not uploaded.
				if (!Env.Online)
				{
					missionResult.win = false;
					AGlucnTools.Utils.ShowToastMessage(Strings.GetString("glucn_netword_error_not_upload"));
				}

				//Daily Acvticities
				DailyActivitiesManager.Instance.NotifyActivitiesManager(DailyActivitiesManager.ActivitiesType.pvp);

				// winTimes counts consecutive PVP wins. A win increments it before the in-a-row
				// activity is notified, and a loss resets it to 0 and resets that activity's
				// progress.
				if (missionResult.win)
				{
					DailyActivitiesManager.Instance.NotifyActivitiesManager(DailyActivitiesManager.ActivitiesType.pvp_win);
					DailyActivitiesManager.Instance.winTimes++;
					UnityEngine.Debug.LogError("DailyActivitiesManager.Instance.winTimes = " + DailyActivitiesManager.Instance.winTimes);
					DailyActivitiesManager.Instance.NotifyActivitiesManager(DailyActivitiesManager.ActivitiesType.pvp_win_inarow);
				}
				else
				{
					DailyActivitiesManager.Instance.winTimes = 0;
					DailyActivitiesManager.Instance.ResetActivityProgress(DailyActivitiesManager.ActivitiesType.pvp_win_inarow);
				}
			}
			else
			{
				// Non-PVP missions notify the plain mission activity, and add the mission-win
				// activity and the half-time check only on a win.
				DailyActivitiesManager.Instance.NotifyActivitiesManager(DailyActivitiesManager.ActivitiesType.mission);
				if (missionResult.win)
				{
					DailyActivitiesManager.Instance.NotifyActivitiesManager(DailyActivitiesManager.ActivitiesType.mission_win);
					DailyActivitiesManager.Instance.TryNotifyHalfTimeMission();
				}
			}

			Env.staticData.LastMissionCompleted = missionResult.win;
			Env.staticData.MapChangesShowed = false;
			Env.staticData.RateMeShowed = false;
			// The modal stays up until OnFinishMissionCommandComplete hides it in the response
			// path.
			DialogWait.ShowModal();
			ObjectiveResult objectiveResult = ObjectiveController.Objective.Result;
			// Stored so that TryToShowOneTimeOffer can later tell which kind of loss ended the
			// last mission.
			PlayerPrefs.SetInt("LastMissionObjectiveResult", (int)objectiveResult);
			// Always false in this method. The same value goes to the server and to the completion
			// handler.
			bool isOfferVideoAvailable = false;
			Env.cgs.SendCmd_finishMission(
				new Cmd_finishMission.Request.Parameters()
				{
					result = missionResult,
					isOfferVideoAvailaible = isOfferVideoAvailable
				},
				(Cmd_finishMission.Response response) =>
				{
					Env.serverTime.UpdateServerTime(response.serverTime);
					
					// Fix VGP-463
					response.win = missionResult.win;

					OnFinishMissionCommandComplete(response, isOfferVideoAvailable, missionResult.armorSufferedDamage);
				});
		}

		public void FindWGOpponent(CountableItem.Type currency, int price, bool withConversion, System.Action Done)
		{
			// The price is charged locally only after the server acknowledges the request, and
			// Done runs after the opponent search has been recorded in the rules.
			Env.cgs.SendCmd_findWGOpponent(() =>
				{
					rules.ConsumeCurrency(null, currency, price, withConversion, true);
					Env.gameAnalytics.ECO__CURRENCY_SINK(price, currency, Analytics.SINK_REASON.PVP_OPPONENT);
					rules.ProcessFindingOpponent();
					Done();
				});
		}

		public void TryToFindOpponent(Action<CountableItem.Type, int, bool> findOpponent, Action onFail)
		{
			// Price and currency come from the rules' PVP search settings. Conversion to hc is
			// offered (askForConversion true) and findingOpponent is true, so the conversion and
			// insufficiency dialogs know the context. onFail runs if the purchase does not go
			// ahead.
			TryToBuy(null, rules.GetPvpFindCurrency(), rules.GetPvpFindPrice(), true, 
					(StoreItemRef item, CountableItem.Type currency, int price, bool withConversion) =>
					{
						findOpponent(currency, price, withConversion);
					}, onFail, true);
		}

		public void FindOpponent(string id, CountableItem.Type currency, int price, bool withConversion, Action<Cmd_findOpponent.Response> onFound)
		{
			Env.cgs.SendCmd_findOpponent(
				new Cmd_findOpponent.Request.Parameters
				{
					opponentID = id,
					withConversion = withConversion
				},
				(Cmd_findOpponent.Response response) =>
				{
					// If opponentStats is null, nothing is charged or stored, but onFound still
					// receives the response.
					if (response.opponentStats != null)
					{
						Analytics.Calculator.SetOpponentVP(response.opponentStats.victoryPoints);
						// Currency is charged only when no opponent id was given, that is for a
						// fresh search. Requesting a specific opponent id costs nothing here.
						if (string.IsNullOrEmpty(id))
						{
							rules.ConsumeCurrency(null, currency, price, withConversion, true);
							Env.gameAnalytics.ECO__CURRENCY_SINK(price, currency, Analytics.SINK_REASON.PVP_OPPONENT);
							rules.ProcessFindingOpponent();
						}

						// Duel data is stored only when opponentStats is present. StartDuelImpl
						// later reads the opponent id from it.
						rules.StoreDuelData(response.duelData);
					}
					onFound(response);
				});
		}

		public void StartDuel(string mailId, Action onComplete)
		{
			PlayerPrefs.SetString(CVA_OFFER_ID, string.Empty);

			Env.flags.Set(EnvFlags.GameplayRunning);

			// The caller's onComplete is delayed until the network operation queue has been
			// flushed after the duel start is applied.
			StartDuelImpl(mailId, () => Env.netflow.FlushOperationsQueue(onComplete));
		}

		private void StartDuelImpl(string mailID, Action onComplete)
		{
			// Uses rules.gameState.ActiveDuelData, so FindOpponent must have stored duel data
			// before this runs.
			Env.cgs.SendCmd_startDuel(new Cmd_startDuel.Request.Parameters{
					opponentID = rules.gameState.ActiveDuelData.opponentId,
					revengedMailID = mailID
				},
				(Cmd_startDuel.Response response) =>
				{
					// The duel starts in the model only after the server answers, and the energy
					// message follows so the UI shows the updated bars.
					rules.StartDuel(mailID, Env.serverTime.UtcNow);
					GameMessenger.Get<MessageEnergyChanged>().Send(rules.gameState.PlayerData.EnergyBars);
					LangUtils.InvokeEvent(onComplete);
				});
		}

		public void FinishDuel(MissionResult missionResult)
		{
			// Shown before anything else. The response callback hides it before the finish is
			// processed.
			DialogWait.ShowModal();

			leaderboardCount = 0;

			// Same offline rule as FinishMission: an offline PVP duel counts as a loss before
			// counters and the server see it.
			if (PrototypeGame.Mission.IsPVP && !Env.Online)
			{
				missionResult.win = false;
				AGlucnTools.Utils.ShowToastMessage(Strings.GetString("glucn_netword_error_not_upload"));
			}

			// Unlike FinishMission, non-PVP duels touch no daily activity counters.
			if (PrototypeGame.Mission.IsPVP)
			{
				DailyActivitiesManager.Instance.NotifyActivitiesManager(DailyActivitiesManager.ActivitiesType.pvp);
				if (missionResult.win)
				{
					DailyActivitiesManager.Instance.NotifyActivitiesManager(DailyActivitiesManager.ActivitiesType.pvp_win);
					DailyActivitiesManager.Instance.winTimes++;
					UnityEngine.Debug.LogError("DailyActivitiesManager.Instance.winTimes = " + DailyActivitiesManager.Instance.winTimes);
					DailyActivitiesManager.Instance.NotifyActivitiesManager(DailyActivitiesManager.ActivitiesType.pvp_win_inarow);
				}
				else
				{
					DailyActivitiesManager.Instance.winTimes = 0;
					DailyActivitiesManager.Instance.ResetActivityProgress(DailyActivitiesManager.ActivitiesType.pvp_win_inarow);
				}
			}
			ObjectiveResult objectiveResult = ObjectiveController.Objective.Result;
			bool isOfferVideoAvailable = false;
			Env.cgs.SendCmd_finishDuel(
					new Cmd_finishDuel.Request.Parameters()
					{
						result = missionResult,
						isOfferVideoAvailaible = isOfferVideoAvailable
					},
					(Cmd_finishDuel.Response response)=>
					{
						DialogWait.HideModal();

						Env.serverTime.UpdateServerTime(response.serverTime);
						OnFinishDuelCommandComplete(response, isOfferVideoAvailable, missionResult.armorSufferedDamage);
					});
		}

		// -------------------------------------------------
		// VIP EVENT
		// -------------------------------------------------

		/// <summary>
		/// Check for new VIP event rewards and creates dialog if gets awards
		/// </summary>
		public void CheckAndProcessPendingVIPEventRewards()
		{
			// Nothing pending means no modal, no flush and no request.
			if (rules.gameState.PlayerData.PendingVIPEventRewards.Count == 0)
			{
				return;
			}

			DialogWait.ShowModal();

			// The queue is flushed first so the server has every earlier operation before it
			// checks the rewards. The request carries a ToList copy of the pending ids.
			Env.netflow.FlushOperationsQueue(() =>
			{
				Env.cgs.SendCmd_verifyVIPEventReward(
					new Cmd_verifyVIPEventReward.Request.Parameters() { rewardIds = rules.gameState.PlayerData.PendingVIPEventRewards.ToList() },
					(Cmd_verifyVIPEventReward.Response response) =>
					{
						DialogWait.HideModal();
						// The whole pending list is cleared, even ids the server did not return as
						// verified.
						rules.gameState.PlayerData.PendingVIPEventRewards.Clear();
						// Iterates backwards, so the last verified id is handled first. That first
						// one is also the only one whose reward dialog gets the flag set to true
						// below.
						for (int index = response.verifiedRewardIds.Count - 1; index >= 0; --index)
						{
							string rewardid = response.verifiedRewardIds[index];
							VIPEventRewardRef reward = reference.Find<VIPEventRewardRef>(rewardid);
							// One analytics GUID per reward id. The if-blocks below attach it to
							// the soft, hard and third currency and to every store item the reward
							// contains, so all their sink events share it.
							string guid = Analytics.Calculator.CreateSINK_GUID(rewardid);

							//we have lists of reward items, similar to the array below.
							//each analytics-related function gets executed for each reward item, ergo the guid has to be unique for all
							//that's why we have a custom, unique id per array of reward items and set corresponding sub-items to that unique id
							Analytics.EconomyContext sinkContext = new Analytics.EconomyContext { itemId = rewardid, itemCategoryId = "ts_event_reward", itemAmount = 1 };
							Env.gameAnalytics.ECO__ITEM_SOURCE(sinkContext);
							if (reward.sc > 0)
							{
								Analytics.Calculator.SetSINK_GUID("sc", guid);
							}
							if (reward.hc > 0)
							{
								Analytics.Calculator.SetSINK_GUID("hc", guid);
							}
							if (reward.tc > 0)
							{
								Analytics.Calculator.SetSINK_GUID("tc", guid);
							}
							if (reward.store_item_ids.Count > 0)
							{
								for (int i = 0; i < reward.store_item_ids.Count; i++)
								{
									StoreItemRef itemRef = reference.Get<StoreItemRef>(reward.store_item_ids[i]);
									Analytics.Calculator.SetSINK_GUID(itemRef.Get_item_id(), guid);
								}
							}
							// The reward is granted before the current event is refreshed, so the
							// level check below sees the updated state.
							rules.GiveVIPEventReward(rewardid);
							VIPEventRef currentVIP = rules.RefreshAndGetCurrentVIPEvent();
							if (currentVIP != null)
							{
								reward = currentVIP.rewards.Find(r => r.id == rewardid);
								int rewardIndex = currentVIP.rewards.IndexOf(reward);
								// Checks whether the granted reward is the last one of its level.
								// Example with reward levels [1, 1, 2]: index 1 has the same level
								// as index 0 and a lower level than index 2, so a new-level dialog
								// opens for level 2. The first and last indexes never trigger it.
								if (rewardIndex > 0 && rewardIndex < currentVIP.rewards.Count - 1)
								{
									VIPEventRewardRef rewardToBack = currentVIP.rewards[rewardIndex - 1];
									VIPEventRewardRef rewardToForward = currentVIP.rewards[rewardIndex + 1];
									if (reward.level == rewardToBack.level && reward.level < rewardToForward.level)
									{
										VIPEventNewLevelDialog.Create(currentVIP, rewardToForward.level);
									}
								}
							}
							VIPEventRewardDialog.Create(reward, index == response.verifiedRewardIds.Count - 1);
						}
					});
			});
		}

		public int GetCurrentVIPEventHCSpent()
		{
			// Returns 0 when no VIP event is current, so a spent amount left over from an ended
			// event is ignored.
			VIPEventRef currentVIPEvent = PlayRulesVIPEvent.GetCurrentVIPEvent(rules);
			if (currentVIPEvent == null)
			{
				return 0;
			}

			return rules.gameState.PlayerData.CurrentVIPEventHCSpent;
		}

		public VIPEventRewardRef GetPrevVIPGoal()
		{
			VIPEventRef currentVIPEvent = PlayRulesVIPEvent.GetCurrentVIPEvent(rules);
			if (currentVIPEvent == null)
			{
				return null;
			}

			int hcSpent = GetCurrentVIPEventHCSpent();
			// The last reward in list order whose goal has been reached. Example: goals [100, 250,
			// 500] with 300 spent gives the 250 reward, and GetNextVIPGoal gives the 500 one.
			return currentVIPEvent.rewards.FindLast(g => g.hc_goal <= hcSpent);
		}

		public VIPEventRewardRef GetNextVIPGoal()
		{
			VIPEventRef currentVIPEvent = PlayRulesVIPEvent.GetCurrentVIPEvent(rules);
			if (currentVIPEvent == null)
			{
				return null;
			}

			int hcSpent = GetCurrentVIPEventHCSpent();
			// The first reward in list order whose goal has not been reached yet. It is null when
			// every goal is met or no event is current.
			return currentVIPEvent.rewards.Find(g => g.hc_goal > hcSpent);
		}

		public int GetHCToVIPReward()
		{
			VIPEventRewardRef nextGoal = GetNextVIPGoal();
			if (nextGoal == null)
			{
				return 0;
			}

			int hcSpent = GetCurrentVIPEventHCSpent();
			// Example: next goal 500 with 300 spent gives 200. It is 0 when there is no next goal.
			return nextGoal.hc_goal - hcSpent;
		}

		public int GetCurrentVIPLevel()
		{
			// Reports the level of the goal being worked toward. Once every goal is met it falls
			// back to the last reached goal's level, and to 0 when there is neither.
			VIPEventRewardRef nextGoal = GetNextVIPGoal();
			if (nextGoal == null)
			{
				VIPEventRewardRef prevGoal = GetPrevVIPGoal();
				return prevGoal == null ? 0 : prevGoal.level;
			}
			return nextGoal.level;
		}

		public VIPEventRewardRef GetTopVIPRewardForLevel(int level)
		{
			VIPEventRef currentVIPEvent = PlayRulesVIPEvent.GetCurrentVIPEvent(rules);
			if (currentVIPEvent == null)
			{
				return null;
			}

			// If several rewards share the level, the last one in list order wins.
			return currentVIPEvent.rewards.FindLast(r => r.level == level);
		}

		public int GetUnlockLevel(StoreItemRef itemRef)
		{
			// Starts at Int32.MaxValue and keeps the lowest lock among the currencies that have a
			// positive price. Example: sc lock 5 and hc lock 3, both priced, gives 3. An item with
			// no positive price returns Int32.MaxValue.
			int result = Int32.MaxValue;
			int scPrice = rules.GetPrice(itemRef, CountableItem.Type.sc);
			int hcPrice = rules.GetPrice(itemRef, CountableItem.Type.hc);
			int tcPrice = rules.GetPrice(itemRef, CountableItem.Type.tc);

			if (scPrice > 0)
			{
				result = Mathf.Min(result, rules.GetLock(itemRef, CountableItem.Type.sc));
			}
			if (hcPrice > 0)
			{
				result = Mathf.Min(result, rules.GetLock(itemRef, CountableItem.Type.hc));
			}
			if (tcPrice > 0)
			{
				result = Mathf.Min(result, rules.GetLock(itemRef, CountableItem.Type.tc));
			}
			return result;
		}

		public string GetLastCompletedMissionId()
		{
			// LINQ Last() throws InvalidOperationException when no mission has been completed.
			return rules.gameState.PlayerData.CompletedMissions_02.Last().Id;
		}

		public float GetTier(string id)
		{
			// Entities that do not implement ITierRef report tier 0.
			ITierRef tierRef = reference.Get<EntityRef>(id) as ITierRef;
			if (tierRef != null)
			{
				return tierRef.tier;
			}
			return 0.0f;
		}

		public int GetPower(EntityRef itemRef)
		{
			return rules.GetPower(itemRef.id, itemRef as IPowerRef);
		}

		public int GetPower(IUpgradableParameterInfoProvider infoProvider)
		{
			return rules.GetPower(infoProvider.Id, infoProvider.Ref);
		}

		/// <summary>
		/// Owned items show power computed by the rules from their id. Unowned items show the base
		/// power from their reference, and 0 if the entity has no power.
		/// </summary>
		public int GetShownPower(EntityRef itemRef)
		{
			if (rules.gameState.Inventory.HasItem(itemRef.id))
			{
				return GetPower(itemRef);
			}
			else
			{
				IPowerRef powerRef = itemRef as IPowerRef;
				if (powerRef != null)
				{
					return powerRef.power;
				}
				return 0;
			}
		}

		public int GetMaxUpgradesPower(string itemId)
		{
			int result = 0;
			// Sums the power of every upgrade that targets the item, owned or not, so the result
			// is the total bonus available.
			List<UpgradeRef> upgrades = reference.GetAll<UpgradeRef>().FindAll(upgradeRef => upgradeRef.upgradable_item_id == itemId);
			foreach (var upgrade in upgrades)
			{
				result += upgrade.power;
			}

			return result;
		}

		public bool IsWeaponUpgraded(string id)
		{
			// The inventory check comes first. The upgrade count is then read from Env.player's
			// weapon descriptor, not from the inventory.
			if (rules.gameState.Inventory.HasWeapon(id))
			{
				PlayerWeaponDescriptor weapon = Env.player.GetWeapon(id);
				return weapon.GetUpgradesCount() > 0;
			}
			return false;
		}

		/// <summary>
		/// Gets the store category for item.
		/// </summary>
		/// <returns>Reference category of item</returns>
		/// <param name="item">Item.</param>
		private CategoryRef GetItemCategory(StoreItemRef item)
		{
			// An item with no category id has no category and returns null.
			string categoryID = item.Get_category_id();
			if (string.IsNullOrEmpty(categoryID))
			{
				return null;
			}

			return Env.play.reference.Get<CategoryRef>(categoryID);
		}

		/// <summary>
		/// Gets the store category for weapon type.
		/// </summary>
		/// <returns>Category for weapon type</returns>
		/// <param name="type">Weapon type for searching</param>
		public CategoryRef GetStoreCategoryForWeaponType(WeaponType type)
		{
			// Scans store items in reference order and returns the category of the first in-store
			// item whose entity is a weapon of the requested type. It returns null if none
			// matches.
			List<StoreItemRef> allItems = reference.GetAll<StoreItemRef>();

			foreach (StoreItemRef item in allItems)
			{
				CategoryRef category = GetItemCategory(item);
				if (category != null && category.in_store)
				{
					PlayerWeaponRef weapon = Env.play.reference.Find<PlayerWeaponRef>(item.Get_item_id());
					if (weapon != null && weapon.type == type)
					{
						return category;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Gets the store items in store that meet condition.
		/// </summary>
		/// <returns>The store items in store.</returns>
		/// <param name="condition">Condition.</param>
		public IEnumerable<StoreItemRef> GetStoreItemsInStore(Func<StoreItemRef, bool> condition)
		{
			// The Where is lazy: visibility and the condition are evaluated each time the result
			// is enumerated, so they reflect the inventory at that moment.
			return reference.GetAll<StoreItemRef>().Where(i => !IsHiddenInStore(i) && condition(i));
		}

		/// <summary>
		/// Determines whether item is an instance of ArmorRef.
		/// </summary>
		/// <returns><c>true</c> if the specified item is armor; otherwise, <c>false</c>.</returns>
		/// <param name="item">Item.</param>
		private bool IsItemArmor(StoreItemRef item)
		{
			EntityRef e = reference.Find<EntityRef>(item.Get_item_id());
			return e is ArmorRef;
		}

		public bool IsUpgradeHidden(UpgradeRef upgrade)
		{
			// Only base upgrades whose parameter type is tier count as hidden.
			return upgrade is BaseUpgradeRef && (upgrade as BaseUpgradeRef).parameter_type == BaseUpgradeRef.Type.tier;
		}

		public bool IsOnSale(StoreItemRef itemRef)
		{
			// On sale means at least one of sc, hc or tc has a positive new price and the rules
			// allow buying the item.
			bool onSale = HasNewPrice(itemRef, CountableItem.Type.sc) || HasNewPrice(itemRef, CountableItem.Type.hc) || HasNewPrice(itemRef, CountableItem.Type.tc);
			bool possibleToBuy = rules.CanBeBought(itemRef, true);
			return onSale && possibleToBuy;
		}

		public bool CanHaveBadge(StoreItemRef itemRef)
		{
			bool possibleToBuy = rules.CanBeBought(itemRef, true);
			bool boxBadge = false;
			if (itemRef is MysteryBoxRef)
			{
				// For a mystery box, boxBadge becomes true when none of its contents carries a box
				// badge. The box can then have a badge only if at least one content item has one.
				// Contents are checked through IsWithBoxBadge, which calls back into this method
				// for each of them.
				boxBadge = !(itemRef as MysteryBoxRef).items.Any(i => IsWithBoxBadge(reference.Get<StoreItemRef>(i.storeItemId)));
			}
			return possibleToBuy && !boxBadge;
		}

		public bool IsWithItemBadge(StoreItemRef itemRef)
		{
			// The three badge tests below follow the same pattern: the item needs non-empty text
			// for that badge kind and must pass CanHaveBadge.
			return !string.IsNullOrEmpty(itemRef.Get_lid_badge_text()) && CanHaveBadge(itemRef);
		}

		public bool IsWithCategoryBadge(StoreItemRef itemRef)
		{
			return !string.IsNullOrEmpty(itemRef.Get_lid_category_badge_text()) && CanHaveBadge(itemRef);
		}

		public bool IsWithStoreBadge(StoreItemRef itemRef)
		{
			return !string.IsNullOrEmpty(itemRef.Get_lid_store_badge_text()) && CanHaveBadge(itemRef);
		}

		public bool IsWithBoxBadge(StoreItemRef itemRef)
		{
			return !string.IsNullOrEmpty(itemRef.Get_lid_box_badge_text()) && CanHaveBadge(itemRef);
		}

		public StoreItemRef GetStoreItemWithCategoryBadgeInCategory(CategoryRef category)
		{
			return GetStoreItemWithBadgeInCategory(category, IsWithCategoryBadge);
		}

		public StoreItemRef GetStoreItemWithStoreBadgeInCategory(CategoryRef category)
		{
			return GetStoreItemWithBadgeInCategory(category, IsWithStoreBadge);
		}

		private StoreItemRef GetStoreItemWithBadgeInCategory(CategoryRef category, Func<StoreItemRef, bool> badgeCheckFunction)
		{
			List<StoreItemRef> storeItemRefs = reference.GetAll<StoreItemRef>();
			// Keeps visible items of the given category that pass the badge test, and returns the
			// one with the lowest sale order, or null.
			IEnumerable<StoreItemRef> items = storeItemRefs.Where(i => badgeCheckFunction(i) && i.Get_category_id() == category.id && !IsHiddenInStore(i));
			return items.OrderBy(i => i.Get_sale_order()).FirstOrDefault();
		}

		public StoreItemRef GetStoreItemWithBadgeInStore()
		{
			// Takes the best store-badged item from each in-store category, drops categories
			// without one, and returns the lowest sale order among them.
			IEnumerable<StoreItemRef> items = reference.GetAll<CategoryRef>()
				.Where(c => c.in_store).Select(c => GetStoreItemWithStoreBadgeInCategory(c)).Where(i => i != null);
			return items.OrderBy(i => i.Get_sale_order()).FirstOrDefault();
		}

		public bool IsWithBadge(ChapterRef chapter)
		{
 			// A chapter shows a badge when it has badge text and either its content pack is not up
 			// to date or it is flagged as promo.
 			return !string.IsNullOrEmpty(chapter.Get_lid_badge_text()) && (chapter.GetStatus() != DLC.AssetBundlePack.Status.UpToDate || chapter.Get_promo());
		}

		public ChapterRef GetChapterWithBadge()
		{
			List<ChapterRef> chapterRefs = reference.GetAll<ChapterRef>();
			return chapterRefs.FirstOrDefault(c => IsWithBadge(c));
		}

		public bool HasNewPrice(StoreItemRef item, CountableItem.Type currency)
		{
			return rules.GetNewPrice(item, currency) > 0;
		}

		public bool IsHiddenInStore(StoreItemRef item)
		{
			// Owned items are never hidden, whatever their flags.
			if (rules.gameState.Inventory.HasItem(item.Get_item_id()))
			{
				return false;
			}

			// An item pack with nothing left to offer (see IsItemPackAvailable) is hidden.
			if (item is ItemPackRef)
			{
				bool isItemPackAvailable = IsItemPackAvailable(item as ItemPackRef);
				if (!isItemPackAvailable)
				{
					return true;
				}
			}

			string hiddenAfterMissionID = item.Get_hidden_after_mission();
			string hiddenBeforeMissionID = item.Get_hidden_before_mission();

			// redirect section
			if (item.Get_redirect_enabled())
			{
				// VIPEvent try
				if (IsItemInCurrentVIPGoals(item))
				{
					return false;
				}

				// MysteryBox
				if (GetMysteryBoxWithContent(item) != null)
				{
					return false;
				}

				// PVP event
				if (GetCurrentEventWithReward(item) != null)
				{
					return false;
				}

				// Item Packs
				if (GetItemPackWithContent(item) != null)
				{
					return false;
				}
			}
			// end redirect section

			return (item.Get_hidden()
					|| (!string.IsNullOrEmpty(hiddenAfterMissionID) && rules.IsMissionCompleted(hiddenAfterMissionID))
					|| (!string.IsNullOrEmpty(hiddenBeforeMissionID) && !rules.IsMissionCompleted(hiddenBeforeMissionID)));
		}

		public MysteryBoxRef GetMysteryBoxWithContent(StoreItemRef item)
		{
			// mystery box or item pack can't be mystery content item
			if (item is MysteryBoxRef || item is ItemPackRef)
			{
				return null;
			}

			foreach (MysteryBoxRef mysteryBox in reference.GetAll<MysteryBoxRef>())
			{
				if (IsHiddenInStore(mysteryBox))
				{
					continue;
				}

				CategoryRef category = reference.Get<CategoryRef>(mysteryBox.Get_category_id());
				if (!category.in_store)
				{
					continue;
				}

                // Matches on the store item id listed in the box, and returns the first visible,
                // in-store box in reference order.
                if (mysteryBox.items.Exists(i => i.storeItemId == item.id))
                {
                    return mysteryBox;
                }
			}

			return null;
		}

		public PVPEventRef GetCurrentEventWithReward(StoreItemRef item)
		{
			// mystery box or item pack can't be mystery content item
			if (item is MysteryBoxRef || item is ItemPackRef)
			{
				return null;
			}

			PVPEventRef currentEvent = Env.leaderboards.GetCurrentEvent();
			// Checks only the current leaderboard event, comparing its rewards' store item ids
			// with this store item's id.
			if (currentEvent != null && currentEvent.rewards.Exists(r => r.store_item_ids.Contains(item.id)))
			{
				return currentEvent;
			}

			return null;
		}

		public bool IsItemInCurrentVIPGoals(StoreItemRef item)
		{
			VIPEventRef currentVIPEvent = PlayRulesVIPEvent.GetCurrentVIPEvent(rules);
			if (currentVIPEvent == null)
			{
				return false;
			}

			// Only rewards at the level of the next unmet goal count. Once every goal is met,
			// nothing is in the current goals.
			VIPEventRewardRef currentVIPGoal = GetNextVIPGoal();
			if (currentVIPGoal == null)
			{
				return false;
			}

			foreach (var reward in currentVIPEvent.rewards)
			{
				// search items by next goal level
				if (reward.level == currentVIPGoal.level)
				{
					foreach (string itemId in reward.store_item_ids)
					{
						StoreItemRef rewardItem = reference.Get<StoreItemRef>(itemId);
						// Compares underlying item ids rather than store ids, so a different store
						// entry for the same item also matches.
						if (rewardItem.Get_item_id() == item.Get_item_id())
						{
							return true;
						}
					}
				}
			}

			return false;
		}

		public ItemPackRef GetItemPackWithContent(StoreItemRef item)
		{
			// mystery box or item pack can't be items pack content
			if (item is MysteryBoxRef || item is ItemPackRef)
			{
				return null;
			}

			foreach (ItemPackRef itemPack in reference.GetAll<ItemPackRef>())
			{
				if (IsHiddenInStore(itemPack))
				{
					continue;
				}

				CategoryRef category = reference.Get<CategoryRef>(itemPack.Get_category_id());
				if (!category.in_store)
				{
					continue;
				}

				// Returns the first visible, in-store pack in reference order whose store item
				// list contains this store item id.
				if (itemPack.store_item_ids.Contains(item.id))
				{
					return itemPack;
				}
			}

			return null;
		}

		public bool IsItemPackAvailable(ItemPackRef itemPack)
		{
			// A pack is available when it contains at least one weapon the player does not own. A
			// pack without weapons, or whose weapons are all owned, is unavailable. Example: a
			// pack with two owned weapons and one unowned one is available.
			foreach (string itemId in itemPack.store_item_ids)
			{
				StoreItemRef itemRef = reference.Get<StoreItemRef>(itemId);
				EntityRef entityRef = reference.Get<EntityRef>(itemRef.Get_item_id());
				if (entityRef is PlayerWeaponRef && !rules.gameState.Inventory.HasWeapon(entityRef.id))
				{
					return true;
				}
			}

			return false;
		}

		public LimitedTimeOfferRef GetActiveLimitedTimeOffer()
		{
			// Walks watchdog items from the end of the list to the start and returns the first
			// limited-time offer whose two packs are both still available.
			for (int i = rules.gameState.WatchdogItems.Count - 1; i >= 0; --i)
			{
				WatchdogItem wi = rules.gameState.WatchdogItems[i];
				EntityRef entityRef = reference.Get<EntityRef>(wi.Id);
				if (entityRef is LimitedTimeOfferRef)
				{
					LimitedTimeOfferRef limitedTimeOffer = entityRef as LimitedTimeOfferRef;
					ItemPackRef ip1 = reference.Get<ItemPackRef>(limitedTimeOffer.item_pack_1);
					ItemPackRef ip2 = reference.Get<ItemPackRef>(limitedTimeOffer.item_pack_2);
					if (IsItemPackAvailable(ip1) && IsItemPackAvailable(ip2))
					{
						return entityRef as LimitedTimeOfferRef;
					}
				}
			}
			return null;
		}

		public void TryToShowOneTimeOffer()
		{
			string missionId = rules.gameState.LastPlayedMissionID;

			// Does nothing when no mission has been played. Every offer of the last played mission
			// is tested, and each one that passes opens its own dialog, so several can appear.
			if (!string.IsNullOrEmpty(missionId)) {
			MissionRef mission = reference.Get<MissionRef>(missionId);
			bool monetized = Env.play.rules.gameState.PlayerData.IAPsPurchased > 0;
			// True if the mission was ever completed, not only if the last attempt was won.
			bool completed = rules.gameState.PlayerData.CompletedMissions_02.Find(m => m.Id == missionId) != null;
			// Written by FinishMission. If the key was never written, GetInt's default of 0 is
			// cast to the enum.
			ObjectiveResult objectiveResult = (ObjectiveResult)PlayerPrefs.GetInt("LastMissionObjectiveResult");
			foreach (OneTimeOfferRef oneTimeOfferRef in mission.one_time_offer_refs)
			{
				if (!Env.offers.ShouldShowOneTimeOfferPopup(oneTimeOfferRef.id))
				{
					continue;
				}
				bool matches = false;
				// The monetization filter passes for Any, for Yes when at least one IAP was
				// bought, and for No when none was.
				matches |= (oneTimeOfferRef.HasMonetized == MonetizationType.Any);
				matches |= monetized && (oneTimeOfferRef.HasMonetized == MonetizationType.Yes);
				matches |= (!monetized) && (oneTimeOfferRef.HasMonetized == MonetizationType.No);
				if (!matches)
				{
					continue;
				}
				matches = false;
				// The result filter passes for Any, for Win when the mission is completed, and for
				// LoseAny when it is not. Otherwise it falls back to the specific way the last
				// objective ended.
				matches |= oneTimeOfferRef.MissionResultTypes.Contains(MissionResultType.Any);
				matches |= completed && oneTimeOfferRef.MissionResultTypes.Contains(MissionResultType.Win);
				matches |= (!completed) && oneTimeOfferRef.MissionResultTypes.Contains(MissionResultType.LoseAny);
				if (!matches)
				{
					// the enum isn't serializable, so we have to process it this way
					switch (objectiveResult) {
						case ObjectiveResult.Forfeit:
							matches = oneTimeOfferRef.MissionResultTypes.Contains(MissionResultType.LoseForfeit);
							break;
						case ObjectiveResult.PlayerDied:
							matches = oneTimeOfferRef.MissionResultTypes.Contains(MissionResultType.LoseDeath);
							break;
						// Both the expired timer and the exploded bomb count as the time-loss
						// type.
						case ObjectiveResult.TimerExpired:
						case ObjectiveResult.BombExploded:
							matches = oneTimeOfferRef.MissionResultTypes.Contains(MissionResultType.LoseTime);
							break;
					}
				}
				if (!matches)
				{
					continue;
				}
				// The four ownership filters must all pass: owns some, owns all, does not own
				// some, does not own all.
				if (!CheckWeaponsOwnershipSome(true, oneTimeOfferRef.Get_owns_guns_some()))
				{
					continue;
				}
				if (!CheckWeaponsOwnershipAll(true, oneTimeOfferRef.Get_owns_guns_all()))
				{
					continue;
				}
				if (!CheckWeaponsOwnershipSome(false, oneTimeOfferRef.Get_not_owns_guns_some()))
				{
					continue;
				}
				if (!CheckWeaponsOwnershipAll(false, oneTimeOfferRef.Get_not_owns_guns_all()))
				{
					continue;
				}

				StoreItemRef storeItem = reference.Get<StoreItemRef>(oneTimeOfferRef.Get_store_item_id());
				// A dialog opens only when the offer's store item exists and its item can still be
				// added. Packs use the pack dialog; others use the item dialog, told whether the
				// mission is a trial.
				if (storeItem != null && rules.CanBeAdded(storeItem.Get_item_id()))
				{
					Env.gameAnalytics.ECO__ITEM_RECOMMENDED(storeItem);
					if (storeItem is ItemPackRef)
					{
						OneTimeOfferDialogPack.Create(oneTimeOfferRef);
					}
					else
					{
						OneTimeOfferDialogItem.Create(oneTimeOfferRef, mission.mission_type == MissionType.trial);
					}
				}
			}
			}
		}

		public void CheckConnectionAndInvoke(Action action)
		{
			if (Env.Online)
			{
				LangUtils.InvokeEvent(action);
			}
			else
			{
				// Offline, the action is dropped and only a warning dialog appears.
				StandardDialog.CreateOK(Strings.GetString("LID_WARNING"), Strings.GetString("LID_CHECK_YOUR_CONNECTION"), null);
			}
		}

		/// <summary>
		/// A null list passes, and so does an empty one, because the loop never runs. Otherwise
		/// every listed weapon's ownership must equal `owns`.
		/// </summary>
		private bool CheckWeaponsOwnershipAll(bool owns, List<string> ids)
		{
			if (ids == null)
			{
				return true;
			}

			foreach (string i in ids)
			{
				if (rules.gameState.Inventory.HasWeapon(i) != owns)
				{
					return false;
				}
			}
			return true;
		}

		private bool CheckWeaponsOwnershipSome(bool owns, List<string> ids)
		{
			// A null or empty list passes. Otherwise at least one listed weapon's ownership must
			// equal `owns`. Example: owns=true with [a, b], owning only b, passes.
			if (ids == null || ids.Count == 0)
			{
				return true;
			}

			foreach (string i in ids)
			{
				if (rules.gameState.Inventory.HasWeapon(i) == owns)
				{
					return true;
				}
			}
			return false;
		}

		public StoryDialog TryToShowStoryDialog(string missionId, StoryDialogRef.Placement placement)
		{
			// Takes the first story dialog defined for this mission and placement.
			StoryDialogRef storyRef = reference.GetAll<StoryDialogRef>().Find(s => s.mission == missionId && s.placement == placement);
			if (storyRef != null)
			{
				if (placement == StoryDialogRef.Placement.AfterMission)
				{
					// After-mission dialogs remember the last mission they were shown for, so the
					// same mission twice in a row shows it only once. Other placements show every
					// time.
					if (PlayerPrefs.GetString("last_story_dialog_mission_id", string.Empty) == missionId)
					{
						return null;
					}
					PlayerPrefs.SetString("last_story_dialog_mission_id", missionId);
				}
				return StoryDialog.Create(storyRef);
			}
			return null;
		}

		public void TryToShowCVAOffer()
		{
		}

#endregion

#region monetization
		public void TryToBuy(StoreItemRef item, CountableItem.Type currency, int price, Action<StoreItemRef, CountableItem.Type, int> buy)
		{
			// Shortest overload: no conversion offer, and the callback never learns whether
			// conversion was used.
			TryToBuy(item, currency, price, false, (i, c, p, b) => buy(i, c, p));
		}

		public void TryToBuy(StoreItemRef item, CountableItem.Type currency, int price, bool askForConversion, Action<StoreItemRef, CountableItem.Type, int, bool> buy)
		{
			// No fail callback and no opponent-search context.
			TryToBuy(item, currency, price, askForConversion, buy, null, false);
		}

		public void TryToBuy(StoreItemRef item, CountableItem.Type currency, int price, bool askForConversion, Action<StoreItemRef, CountableItem.Type, int, bool> buy, Action onFail, bool findingOpponent)
		{
			// With enough currency, buy runs at once with withConversion false.
			if (rules.HasEnoughCurrency(currency, price))
			{
				LangUtils.InvokeEvent(buy, item, currency, price, false);
			}
			else
			{
				// Missing amount. If conversion to hc is allowed and possible for it, a dialog
				// offers the converted hc price. Accepting runs buy with the original price and
				// withConversion true; declining runs onFail and sends MessageBuyOperationFailed.
				int count = rules.GetLackOfCurrency(currency, price);
				if (askForConversion && rules.IsConversionToHCAvailable(currency, count))
				{
					int hcPrice = rules.GetConvertedHCPrice(currency, count);
					ShowCurrencyConvertDialog(currency, count, hcPrice, findingOpponent, ok =>
					{
						if (ok)
						{
							LangUtils.InvokeEvent(buy, item, currency, price, true);
						}
						else
						{
							LangUtils.InvokeEvent(onFail);
							GameMessenger.Get<MessageBuyOperationFailed>().Send();
						}
					});
				}
				else
				{
					// No conversion: the failure is reported first, then the matching
					// insufficiency screen opens.
					LangUtils.InvokeEvent(onFail);
					GameMessenger.Get<MessageBuyOperationFailed>().Send();
					ShowInsufficiencyOf(currency, findingOpponent);
				}
			}
		}

		public void ShowInsufficiencyOf(CountableItem.Type currency, bool findingOpponent)
		{
			// tc shortages open their own dialog. Every other currency opens the bank, and hc also
			// reports the insufficient funds.
			if (currency == CountableItem.Type.tc)
			{
				NotEnoughTCDialog.Create(findingOpponent);
			}
			else
			{
				TopBoard.OpenBank();
				if (currency == CountableItem.Type.hc)
				{
					Env.playhaven.InsufficientFundsHC();
				}
			}
		}

		public void ShowCurrencyConvertDialog(CountableItem.Type currency, int count, int hcPrice, bool findingOpponent, Action<bool> onClose)
		{
			CurrencyConversionDialog.Create(currency, count, hcPrice, findingOpponent, onClose);
		}

		public string GetLocalizedName(StoreItemRef item)
		{
			return Strings.GetString(item.Get_lid());
		}

		public string GetWeaponTypeIconPath(WeaponType type)
		{
			// The path ends with the enum value's name.
			return "GUI/Menu/Prefabs/WeaponTypeIcons/" + type;
		}

		public StoreItemRef GetStoreItemFor(EntityRef entityRef)
		{
			// The first store item that sells this entity, or null.
			return reference.GetAll<StoreItemRef>().Find(i => i.Get_item_id() == entityRef.id);
		}

		/// <summary>
		/// Gets localized name for weapon type.
		/// </summary>
		/// <returns>The weapon type localized name.</returns>
		/// <param name="type">Weapon type.</param>
		public string GetWeaponTypeLid(WeaponType type)
		{
			List<PlayerWeaponTypeRef> types = reference.GetAll<PlayerWeaponTypeRef>();
			PlayerWeaponTypeRef typeRef = types.Find(t => t.weapon_type == type);
			return typeRef.lid;
		}

		public int GetArmorRemainingHits(ArmorRef armorRef)
		{
			// Remaining hits are durability minus floored suffered damage. Example: durability 10
			// with 3.7 damage gives 7. Armor without inventory data reports full durability.
			int remainingHits = armorRef.durability;
			ArmorData descr = rules.gameState.Inventory.GetArmor(armorRef.id);
			if (descr != null)
			{
				remainingHits -= Mathf.FloorToInt(descr.SufferedDamage);
			}
			return remainingHits;
		}

		// Returns how much exp is needed to get to the player level
		public int GetLevelExp(int level)
		{
			// Returns 0 when no level reference exists. GetLevelProgress reads that as being past
			// the last level.
			PlayerLevelRef playerLevelRef = PlayRules.GetPlayerLevelRef(reference, level);
			if (playerLevelRef == null)
			{
				return 0;
			}
			return playerLevelRef.level_experience;
		}

		public float GetLevelProgress()
		{
			int exp = rules.GetPlayerExp();
			int playerLevel = rules.GetPlayerLevel();
			int curLevelExp = GetLevelExp(playerLevel);
			int nextLevelExp = GetLevelExp(playerLevel + 1);

			// At the top level the next level has no experience value, so progress reports as
			// complete.
			if (nextLevelExp == 0)
			{
				return 1;
			}

			// Progress within the current level. Example: level starts at 1000, next at 1500,
			// player has 1250, giving 0.5.
			return (float)(exp - curLevelExp) / (nextLevelExp - curLevelExp);
		}

		public int CompareItemsByOrder(StoreItemRef item1, StoreItemRef item2)
		{
			return item1.Get_order().CompareTo(item2.Get_order());
		}

		public int CompareIAPsByItemOrder(IAPRef iap1, IAPRef iap2)
		{
			// Orders IAPs by the order of the store items they sell.
			StoreItemRef item1 = Env.play.reference.Get<StoreItemRef>(iap1.Get_store_item_id());
			StoreItemRef item2 = Env.play.reference.Get<StoreItemRef>(iap2.Get_store_item_id());
			return CompareItemsByOrder(item1, item2);
		}

		public void BuyArmor(StoreItemRef item, CountableItem.Type currency, int price, bool withConversion)
		{
			// Optimistic: currency and the item change locally first, and the server command is
			// sent with an empty callback, so a server failure is not handled here. BuyWeapon
			// below works the same way.
			rules.ConsumeCurrency(item, currency, price, withConversion, true);
			rules.AddBoughtArmor(item);

			Env.cgs.SendCmd_buyArmor(new Cmd_buyArmor.Request.Parameters() { itemId = item.id, currencyType = currency, currencyAmount = price, withConversion = withConversion }, s => { });
		}

		public void BuyWeapon(StoreItemRef store, CountableItem.Type currency, int price, bool withConversion)
		{
			rules.ConsumeCurrency(store, currency, price, withConversion, true);
			rules.AddBoughtWeapon(store);

			Env.cgs.SendCmd_buyWeapon(new Cmd_buyWeapon.Request.Parameters() { itemId = store.id, currencyType = currency, currencyAmount = price, withConversion = withConversion }, s => { });
		}

		public BaseDescriptor GetEquippedBaseDescriptor()
		{
			string roomSetID = rules.gameState.Inventory.GetBaseRoomSet();
			string unitSetID = rules.gameState.Inventory.GetEquippedBaseUnitSet();
			List<string> upgradeIds = rules.gameState.Inventory.GetBaseUpgrades();
			// Builds the descriptor from the room set, the equipped unit set and the base upgrades
			// that apply to that unit set.
			List<BaseUpgradeRef> upgradeRefs = InventoryUtils.GetUpgradesRef<BaseUpgradeRef>(reference, upgradeIds, unitSetID);
			return new BaseDescriptor(roomSetID, unitSetID, upgradeRefs);
		}

		public void BuyBaseUnitSet(StoreItemRef store, CountableItem.Type currency, int price, bool withConversion)
		{
			// Unlike BuyArmor, this one checks the connection first and changes the model only
			// after the server answers without "Error".
			if (Env.CheckOnlineRestart())
			{
				GameMessenger.Get<MessageBuyOperationFailed>().Send();
				return;
			}

			Env.cgs.SendCmd_buyBaseUnitSet(new Cmd_buyBaseUnitSet.Request.Parameters() { itemId = store.id, currencyType = currency, currencyAmount = price, withConversion = withConversion }, s =>
			{
				if (s.result == "Error")
				{
					NetworkErrorDialog.Create(Strings.GetString("LID_FAILED_TRANSACTION_TITLE"), Strings.GetParticularString("Dialog message for network error", "UNKNOWN ERROR"), ErrorDialogType.Close, null);
					return;
				}
				rules.ConsumeCurrency(store, currency, price, withConversion, true);
				rules.AddBoughtBaseUnitSet(store);
			});
		}

		public void BuyCountable(StoreItemRef item, CountableItem.Type currency, int price, bool withConversion, bool doVIPCount, Action onBought=null)
		{
			// The local charge and item grant wait for the server. A response of "Error" changes
			// nothing and onBought is not called. doVIPCount goes both to the server and to
			// ConsumeCurrency.
			Env.cgs.SendCmd_buyCountable(new Cmd_buyCountable.Request.Parameters(){itemId = item.id, currencyType = currency, currencyAmount = price, withConversion = withConversion, doVIPCount = doVIPCount}, s =>
			{
				if (s.result != "Error")
				{
					rules.ConsumeCurrency(item, currency, price, withConversion, doVIPCount);
					rules.AddBoughtCountable(item);
					if (onBought != null)
					{
						onBought();
					}
				}
			});
		}

		public void BuyWeaponUpgrade(StoreItemRef item, CountableItem.Type currency, int price, bool withConversion, Action finishBuyProcedure)
		{
			// Only tc purchases need the online check here.
			if (currency == CountableItem.Type.tc && Env.CheckOnlineRestart())
			{
				return;
			}

			DialogWait.ShowModal();

			// No running timer and the item can still be added means a new upgrade starts. An
			// existing watchdog item means this purchase speeds up a running timer.
			WatchdogItem watchdogItem = Env.watchdog.GetItem(item.id);
			if (watchdogItem == null)
			{
				if (rules.CanBeAdded(item.Get_item_id()))
				{
					Analytics.Calculator.BeginUpgradeWithTimer(true);
				}
			}
			if (watchdogItem != null)
			{
				Analytics.Calculator.SetSpeedUpgrade(item);
			}

			// Currency is consumed before the queue flush and the server request, unlike
			// BuyBaseUpgrade, which waits for the answer.
			rules.ConsumeCurrency(item, currency, price, withConversion, true);
			Env.netflow.FlushOperationsQueue(() =>
			{
				Env.cgs.SendCmd_buyWeaponUpgrade(new Cmd_buyWeaponUpgrade.Request.Parameters(){itemId = item.id, currencyType = currency, currencyAmount = price, withConversion = withConversion}, s =>
				{
					DialogWait.HideModal();

					// An upgrade with no timer, or one paid in hc, completes immediately.
					// Analytics close it now, and the timer list is only pruned rather than
					// extended.
					if (item.Get_timer() <= 0 || currency == CountableItem.Type.hc)
					{
						Analytics.Calculator.EndUpgradeWithTimer(true, true);
					}
					rules.BuyWeaponUpgrade(item, currency, Env.serverTime.UtcNow);
					if (item.Get_timer() > 0 && currency != CountableItem.Type.hc)
					{
						// Timed upgrades paid in other currencies are added to the PlayerPrefs
						// list of upgrades started with a timer.
						AddUpgradeWithTimer(item.id);
					}
					else
					{
						UpdateUpgradesStartedWithTimer();
					}
					Env.gameAnalytics.ECO__ITEM_SOURCE(item);
					if (finishBuyProcedure != null)
					{
						finishBuyProcedure();
					}

					Env.netflow.EnableAutoResolver();
				});
			});
		}

		public void BuyItemPack(ItemPackRef itemPack, CountableItem.Type currency, int price, bool withConversion)
		{
			// These two pack ids consume no currency locally, but the pack is still added and the
			// command still carries the price.
			if (itemPack.id != "item_pack_0_dolphin" && itemPack.id != "item_pack_0_whale")
			{
				rules.ConsumeCurrency(itemPack, currency, price, withConversion, true);
			}

			rules.AddBoughtItemPack(itemPack);

			Env.cgs.SendCmd_buyItemPack(new Cmd_buyItemPack.Request.Parameters() { itemId = itemPack.id, currencyType = currency, currencyAmount = price, withConversion = withConversion }, s => { });
			UnityEngine.Debug.LogError("BuyItemPack itemPack = " + itemPack.id);
		}

		public void FinishWatchdogForItem(WatchdogItem item)
		{
			// Reference lookups and analytics happen before rules.FinishWatchdogForItem.
			// wasTimerExpired compares server time with the item's expiration, so a sped-up
			// upgrade reports false.
			StoreItemRef storeItemRef = reference.Find<StoreItemRef>(item.Id);
			UpgradeRef upgradeRef = null;
			if (storeItemRef != null)
			{
				upgradeRef = reference.Find<UpgradeRef>(storeItemRef.Get_item_id());
				if (upgradeRef != null)
				{
					bool wasTimerExpired = Env.serverTime.UtcNow > item.ExpirationTime;
					Analytics.Calculator.EndUpgradeWithTimer(upgradeRef is WeaponUpgradeRef, wasTimerExpired);
				}
			}

			rules.FinishWatchdogForItem(item);
			if (upgradeRef != null)
			{
				// Weapon upgrades are announced. Base upgrades instead rebuild the supply
				// collector's base descriptor.
				if (upgradeRef is WeaponUpgradeRef)
				{
					GameMessenger.Get<MessageWeaponUpgradeBought>().Send(upgradeRef as WeaponUpgradeRef);
				}
				else if (upgradeRef is BaseUpgradeRef)
				{
					Env.supplyCollector.UpdateBaseDescriptor();
				}
			}
		}

		public void EquipItem(string item_id)
		{
			rules.EquipItem(item_id);
			Env.cgs.SendCmd_equipItem(new Cmd_equipItem.Request.Parameters { itemId = item_id }, s => { });
		}

		/// <summary>
		/// True from the moment the request is queued until the response arrives. It stays true if
		/// no response ever comes.
		/// </summary>
		public bool collectingSupplyInProcess { get; private set; }
		public void CollectSupply(Action<int> onCollect)
		{
			if (Env.CheckOnlineRestart())
			{
				return;
			}

			DialogWait.ShowModal();
			collectingSupplyInProcess = true;
			Env.netflow.FlushOperationsQueue(() =>
			{
				// The supply service is paused before the request and resumed through Collect
				// after the response.
				Env.supplyCollector.PauseServiceOnWaitingCollect();
				Env.cgs.SendCmd_collectSupply(new Cmd_collectSupply.Request.Parameters(), s =>
				{
					collectingSupplyInProcess = false;
					DialogWait.HideModal();
					// The server returns the absolute vault value. The local amount is adjusted by
					// the difference so both agree, and the callback gets that difference clamped
					// at 0. Example: local 120 and server 150 gives +30.
					int collected = s.vaultResultValue - rules.gameState.Inventory.ThirdCurrency;
					rules.AddCurrency(collected, CountableItem.Type.tc, CurrencySource.SUPPLY);
					rules.gameState.PlayerData.SupplyCount = s.supplyResultValue;
					rules.gameState.PlayerData.LastTimeOfCollectSupply = s.lastTimeOfCollectSupply;
					Env.supplyCollector.Collect();
					Env.netflow.EnableAutoResolver();
					LangUtils.InvokeEvent(onCollect, Mathf.Max(collected, 0));
				});
			});
		}

		public void BuyBaseUpgrade(StoreItemRef item, CountableItem.Type currency, int price, bool withConversion, Action finishBuyProcedure)
		{
			if (Env.CheckOnlineRestart())
			{
				GameMessenger.Get<MessageBuyOperationFailed>().Send();
				return;
			}

			DialogWait.ShowModal();

			WatchdogItem watchdogItem = Env.watchdog.GetItem(item.id);
			if (watchdogItem == null)
			{
				if (rules.CanBeAdded(item.Get_item_id()))
				{
					Analytics.Calculator.BeginUpgradeWithTimer(false);
				}
			}
			if (watchdogItem != null)
			{
				Analytics.Calculator.SetSpeedUpgrade(item);
			}

			Env.netflow.FlushOperationsQueue(() =>
			{
				Env.cgs.SendCmd_buyBaseUpgrade(new Cmd_buyBaseUpgrade.Request.Parameters(){itemId = item.id, currencyType = currency, currencyAmount = price, withConversion = withConversion}, s =>
				{
					DialogWait.HideModal();
					if (s.result == "Error")
					{
						NetworkErrorDialog.Create(Strings.GetString("LID_UPGRADE_BASE"), Strings.GetParticularString("Dialog message for network error", "UNKNOWN ERROR"), ErrorDialogType.Close, null);
						return;
					}
					rules.ConsumeCurrency(item, currency, price, withConversion, true);
					// Same rule as weapons: no timer, or hc payment, completes at once. Otherwise
					// the upgrade joins the PlayerPrefs timer list.
					if (item.Get_timer() <= 0 || currency == CountableItem.Type.hc)
					{
						Analytics.Calculator.EndUpgradeWithTimer(false, true);
					}

					rules.BuyBaseUpgrade(item, currency, Env.serverTime.UtcNow);
					if (item.Get_timer() > 0 && currency != CountableItem.Type.hc)
					{
						AddUpgradeWithTimer(item.id);
					}
					else
					{
						UpdateUpgradesStartedWithTimer();
					}
					Env.gameAnalytics.ECO__ITEM_SOURCE(item);
					if (finishBuyProcedure != null)
					{
						finishBuyProcedure();
					}

					Env.netflow.EnableAutoResolver();
				});
			});
		}

		public void BuyAndOpenMysteryBox(StoreItemRef item, CountableItem.Type currency, int price, bool withConversion, Action<List<KeyValuePair<string, Action>>> onComplete)
		{
			DialogWait.ShowModal();
			// Currency and the box's analytics are handled before the request. The dropped items
			// come back only in the response.
			rules.ConsumeCurrency(item, currency, price, withConversion, true);
			Env.gameAnalytics.ECO__ITEM_SOURCE(item);

			Env.netflow.FlushOperationsQueue(() =>
			{
				Env.cgs.SendCmd_buyAndOpenMysteryBox(new Cmd_buyAndOpenMysteryBox.Request.Parameters(){itemId = item.id, currencyType = currency, currencyAmount = price, withConversion = withConversion}, s =>
				{
					DialogWait.HideModal();
					List<KeyValuePair<string, Action>> reward = new List<KeyValuePair<string, Action>>();
					foreach (string droppedItem in s.droppedItems)
					{
						StoreItemRef rewardItem = reference.Get<StoreItemRef>(droppedItem);
						// Rewards are not granted here. Each dropped item is paired with an action
						// that grants it and saves the offline game when the UI collects it.
						Action onItemCollected = () => { rules.GiveRewardForMysteryBox(rewardItem.id); EnvComponent.Instance.SaveOfflineGame(); };
						reward.Add(new KeyValuePair<string, Action>(droppedItem, onItemCollected));
					}
					LangUtils.InvokeEvent(onComplete, reward);

					Env.netflow.EnableAutoResolver();

					Env.gameAnalytics.CUSTOM__MBOX_CONTENT(item.Get_item_id());
					foreach (var droppedItem in s.droppedItems)
					{
						StoreItemRef rewardItem = reference.Get<StoreItemRef>(droppedItem);
						Env.gameAnalytics.CUSTOM__DROP_CONTENT(item.Get_item_id(), rewardItem.Get_item_id());
						if (rewardItem != null && rules.CanBeAdded(rewardItem.Get_item_id()))
						{
							EntityRef entityRef = reference.Get<EntityRef>(rewardItem.Get_item_id());
							if (entityRef is CurrencyRef)
							{
								Env.gameAnalytics.ECO__CURRENCY_ACQUIRED(rewardItem.Get_amount(), CountableItem.fromString(entityRef.id), CurrencySource.GAME);
							}
							else
							{
								Env.gameAnalytics.ECO__ITEM_SOURCE(rewardItem);
							}
						}
					}
				});
			});
		}

		public bool AreAllUpgradesCompleted<T>() where T : UpgradeRef
		{
			// All() is true for an empty set, so a type with no upgrades counts as completed.
			return reference.GetAll<T>().All(u => rules.IsUpgradePurchaised(u.id));
		}
#endregion

#region defense
		public void SendDefenseBragMail(string text)
		{
			rules.ResetBragData();
			Env.cgs.SendCmd_sendDefenseBragMail(new Cmd_sendDefenseBragMail.Request.Parameters{ text = text }, s => { });
		}
#endregion

#region missions
		public bool IsEnergyFull()
		{
			// Full once energy reaches or exceeds the maximum.
			return rules.GetEnergy() >= rules.GetMaxEnergy();
		}

		public bool IsMissionShown(string id)
		{
			return IsMissionShown(id, rules.gameState.PlayerData.CompletedMissions_02);
		}

		public bool IsMissionShown(string id, List<CompletedMissionData> completedMissions)
		{
			// Shown when unlocked and either not yet completed or the current mission of its set,
			// so a completed current repeatable mission stays visible.
			return !rules.IsMissionLocked(id, completedMissions) && (!rules.IsMissionCompleted(id, completedMissions) || rules.IsMissionCurrentMissionInSet(id, completedMissions));
		}

		public bool IsChapterCompleted(ChapterRef chapter)
		{
			// A chapter is completed when its boss mission is. A chapter without a boss mission is
			// never completed or found.
			MissionRef chapterBoss = reference.GetAll<MissionRef>().Find(m => m.chapter_ref == chapter && m.mission_type == MissionType.boss);
			return chapterBoss != null ? rules.IsMissionCompleted(chapterBoss.id) : false;
		}

		public bool IsChapterBossFound(ChapterRef chapter)
		{
			MissionRef chapterBoss = reference.GetAll<MissionRef>().Find(m => m.chapter_ref == chapter && m.mission_type == MissionType.boss);
			return chapterBoss != null ? IsMissionShown(chapterBoss.id) : false;
		}

		public DateTime GetTimeWhenMissionResets(MissionRef mission)
		{
			// Only a completed repeatable mission with a positive reset_timer has a reset time:
			// completion plus reset_timer seconds. Example: 3600 gives one hour later. Otherwise
			// it returns DateTime.MinValue.
			CompletedRepeatableMissionData completedMission = rules.gameState.PlayerData.CompletedMissions_02.Find(d => d.Id == mission.id && d is CompletedRepeatableMissionData) as CompletedRepeatableMissionData;
			if (completedMission != null && mission.reset_timer > 0)
			{
				return completedMission.CompletionTime + new TimeSpan(0, 0, mission.reset_timer);
			}
			return DateTime.MinValue;
		}

		public void UnlockRepeatableMissionsSet(string storeItemId, CountableItem.Type currency, bool withConversion)
		{
			StoreItemRef storeItemRef = reference.Get<StoreItemRef>(storeItemId);
			MissionsSetRef set = reference.Get<MissionsSetRef>(storeItemRef.item_id);
			// The price is looked up for the chosen currency. The set unlocks locally before the
			// server is told.
			int price = rules.GetPrice(storeItemRef, currency);

			rules.ConsumeCurrency(storeItemRef, currency, price, withConversion, true);
			Env.gameAnalytics.ECO__ITEM_SOURCE(storeItemRef);
			rules.UnlockRepeatableMissionsSet(set.id);

			Env.cgs.SendCmd_unlockRepeatableMissionsSet(new Cmd_unlockRepeatableMissionsSet.Request.Parameters { id = storeItemRef.id, price = price, currencyType = currency, withConversion = withConversion }, s => { });
		}
#endregion

#region items
		public void ConsumeEnergyItem(CountableItem.Type itemType)
		{
			rules.ConsumeEnergyItem(itemType);
			// Sends the item's new count and the new energy bars so both displays update.
			GameMessenger.Get<MessageCountableAmountChanged>().Send(CountableItem.id(itemType), rules.gameState.Inventory.GetCountableItemCount(CountableItem.id(itemType)));
			GameMessenger.Get<MessageEnergyChanged>().Send(rules.gameState.PlayerData.EnergyBars);

			Env.cgs.SendCmd_consumeEnergyItem(new Cmd_consumeEnergyItem.Request.Parameters { type = itemType }, s => { });
		}
#endregion

#region leaderboards
		/// <summary>
		/// Gets active leaderboards
		/// </summary>
		/// <param name="onComplete">After request is completed this callback is invoked with the active leaderboards</param>
		public void SyncLeaderboards(Action<List<LeaderboardInfo>> onComplete)
		{
			// Offline, or after the request cap is reached, onComplete is never called.
			if (!Env.Online)
			{
				return;
			}

			if (leaderboardCount > 10)
			{
				return;
			}

			leaderboardCount++;

			Env.cgs.SendCmd_leaderboardsSync(
				new Cmd_leaderboardsSync.Request.Parameters(),
				(Cmd_leaderboardsSync.Response response) =>
				{
					rules.UpdateLeaderboardsParams(response.activeLeaderboards, response.lastLeaderboardSync);
					LangUtils.InvokeEvent(onComplete, response.activeLeaderboards);
				}
			);
		}

		public string GetLeaderboardName()
		{
			foreach (string leaderboardName in rules.gameState.PlayerData.ActiveLeaderboards)
			{
				// Matches on the text before the first underscore. For example "TopScoreVP_x"
				// matches. It returns an empty string when nothing matches.
				string[] splittedName = leaderboardName.Split('_');
				if (splittedName[0] == "TopScoreVP")
				{
					return leaderboardName;
				}
			}
			return string.Empty;
		}
#endregion

#region tutorial
		public void SetTutorialStep(TutorialData.Step tutorialStep)
		{
			PlayTutorial.SetStep(rules, tutorialStep);
			// Syncs mail and leaderboards after every step change, with no completion action.
			Env.SyncMailLeaderboards(() => { });
		}
#endregion

#region achievements
		public void ProcessAchievement(AchievementRef.Type achievementType, string achievementData)
		{
			rules.ProcessAchievement(achievementType, achievementData);
			Env.cgs.SendCmd_processAchievement(new Cmd_processAchievement.Request.Parameters { type = achievementType, data = achievementData }, s => { });
		}

		public void ResetAchievements()
		{
			rules.ResetAchievements();
			Env.cgs.SendCmd_resetAchievements(new Cmd_resetAchievements.Request.Parameters(), s => { });
		}
#endregion

#region game settings
		public void SetGameSettings(GameSettingsData data)
		{
			// Applies sound and sensitivity first, then stores the values in the model, then sends
			// them to the server.
			ApplyGameSettings(data);
			rules.SetGameSettings(data.MusicEnabled, data.SoundsEnabled, data.SensivityLevel, data.NotificationsEnabled, data.BraggingEnabled);

			Env.cgs.SendCmd_setGameSettings(new Cmd_setGameSettings.Request.Parameters
				{
					musicEnabled = data.MusicEnabled,
					soundsEnabled = data.SoundsEnabled,
					sensivityLevel = data.SensivityLevel,
					notificationsEnabled = data.NotificationsEnabled,
					braggingEnabled = data.BraggingEnabled
				}, s => { });
		}
#endregion

#region gateway tools
		public void OnRatedOrDeniedButtonPressed()
		{
			rules.OnRatedOrDeniedButtonPressed();
			Env.cgs.SendCmd_ratedOrDeniedButtonPressed(new Cmd_ratedOrDeniedButtonPressed.Request.Parameters(), s => { });
		}

		public void ChangeNickname(string nickname, Action<Cmd_changeNickname.Response> onResponse)
		{
			// The nickname is sent as Base64 of its UTF-8 bytes. The model is renamed only on OK,
			// and onResponse always receives the response.
			Env.cgs.SendCmd_changeNickname(new Cmd_changeNickname.Request.Parameters { nickname = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(nickname)) }, response =>
			{
				if (response.result == Cmd_changeNickname.Response.Code.OK)
				{
					rules.ChangeNickname(nickname);
				}
				LangUtils.InvokeEvent(onResponse, response);
			});
		}

		public void CheckPartnerCurrency()
		{
			Env.cgs.SendCmd_checkPartnerCurrency(new Cmd_checkPartnerCurrency.Request.Parameters(), 
				(Cmd_checkPartnerCurrency.Response response) => { Env.serverTime.UpdateServerTime(response.serverTime); }, 
				this, true);
		}

		public void AddPartnerCurrencyFrom(IEnumerable<MailMessage> messages)
		{
			int amountToAdd = 0;
			List<string> markedAsRead = new List<string>();
			int amountRegistered = 0;
			// Only unread messages add hc and are marked read. Analytics instead count every
			// message not yet registered, read or not. Example: one unread message with 10 and one
			// read, unregistered message with 5 grants 10 and registers 15.
			foreach (MailMessage message in messages)
			{
				CurrencyNotifyBody currencyBody = JSONCodec.Decode<CurrencyNotifyBody>(message.body);
				if (!message.isRead)
				{
					markedAsRead.Add(message.id);
					amountToAdd += currencyBody.gainHc;
				}

				// don't register offer mail that was sent by CGS, but has been already resent by Gluon.
				if (!Analytics.Calculator.IsKontagentAlreadyRegisterMail(message.id))
				{
					amountRegistered += currencyBody.gainHc;
					Analytics.Calculator.RegisterMail(message.id);
				}
			}
			Env.gameAnalytics.AD__AD_CONVERSION(amountRegistered);
			rules.AddCurrency(amountToAdd, CountableItem.Type.hc, CurrencySource.VIDEOADS, false);
			Env.mail.MarkMailAsReadCGS(markedAsRead, null);
			// The dialog appears even when the amount added is 0.
			HardCurrencyDialog.Create(amountToAdd, () => { });

		}

		public void AddRewardFrom(IEnumerable<MailMessage> messages)
		{
			// While a CVA wait dialog is open the whole batch is skipped, and no message is marked
			// read.
			CVAOfferDialog cvaWindow = CVAOfferDialog.GetActiveWaitDialog();
			if (cvaWindow != null)
			{
				return;
			}

			List<string> markedAsRead = new List<string>();
			foreach (MailMessage message in messages)
			{
				if (!message.isRead)
				{
					markedAsRead.Add(message.id);
				}
				CVAOfferNotifyBody offerBody = JSONCodec.Decode<CVAOfferNotifyBody>(message.body);
				// don't register offer mail that was sent by CGS, but has been already resent by Gluon.
				bool alreadyRegisteredInKontagent = Analytics.Calculator.IsKontagentAlreadyRegisterMail(message.id);
				if (!alreadyRegisteredInKontagent)
				{
					Analytics.Calculator.RegisterMail(message.id);
				}

				// For each offer id, a reward dialog opens if the offer exists, conversion is
				// reported only for unregistered mail, and the reward is granted only for unread
				// mail.
				for (int i = 0; i < offerBody.offersIds.Count; i++)
				{
					CVAOfferRef cvaOfferRef = reference.Find<CVAOfferRef>(offerBody.offersIds[i]);
					if (cvaOfferRef != null)
					{
						CVAOfferDialog.Create(cvaOfferRef, CVAOfferDialog.DialogType.REWARD);
					}

					if (!alreadyRegisteredInKontagent)
					{
						Env.gameAnalytics.AD__AD_CONVERSION(cvaOfferRef);
					}
					if (!message.isRead)
					{
						rules.GetCVAOfferReward(offerBody.offersIds[i], Env.serverTime.UtcNow);
					}
				}
			}

			Env.mail.MarkMailAsReadCGS(markedAsRead, null);
		}

		public void PVPEventFinished(PVPEventFinishedBody body, string mailID)
		{
			string eventId = body.leaderboard;
			PVPEventRef eventRef = reference.Find<PVPEventRef>(body.leaderboard);
			// The reward is applied only after the mail is marked read. The player is then
			// restarted and rebuilt from the game state so granted items take effect.
			Env.mail.MarkMailAsReadCGS(mailID, () =>
			{
				long rank = body.leaderboardRank;
				PVPEventRewardRef reward = rules.PVPEventFinished(rank, eventId, Env.serverTime.UtcNow);
				Env.player.Restart();
				Env.player.Init(reference, rules.gameState);

				PVPEventRewardDialog.CreateForRank(reward, rank, null);
			});
		}

		public void PVPEventLostDuel(PVPEventLostDuelBody body, string mailID)
		{
			string eventID = body.eventName;
			// Mail from another event is just marked read.
			if (eventID != rules.gameState.PlayerData.CurrentEventName)
			{
				zenmetor.Gluon.Gluon.Instance.MarkMailAsRead(mailID, (MarkMailAsReadMessage response) => {}, GluonMailTimeout);
			}
			else
			{
				Env.mail.MarkAsReadZenmetorOn(mailID, () =>
				{
					int score = rules.gameState.AP;
					// For the current event, shows a dialog for each score reward crossed between
					// AP-1 and AP.
					List<PVPEventRewardRef> rewards = rules.GetCurrentEventScoreReward(score - 1, score);
					foreach (PVPEventRewardRef reward in rewards)
					{
						PVPEventRewardDialog.CreateForScore(reward, null);
					}
				});
			}
		}
#endregion

#region optional assets
		public IEnumerable<OptionalAssetRef> GetAvailableOptionalAssetsByTag(string tag)
		{
			return reference.GetAll<OptionalAssetRef>().Where(a => a.tag == tag && IsOptionalAssetAvailable(a));
		}

		public bool HasAvailableOptionalAssetsByTag(string tag)
		{
			return reference.GetAll<OptionalAssetRef>().Any(a => a.tag == tag && IsOptionalAssetAvailable(a));
		}

		public bool IsOptionalAssetAvailable(OptionalAssetRef optionalAsset)
		{
			// An asset is available when asset bundles are off, when it has no pack id, or when
			// its pack is up to date.
			if (Env.props.UseAssetBundles && !string.IsNullOrEmpty(optionalAsset.pack_id))
			{
				return Env.dlc.dlc.GetPackStatus(optionalAsset.pack_id) == DLC.AssetBundlePack.Status.UpToDate;
			}
			return true;
		}
#endregion

#region walled garden
		public string GetPVPWalledGardenBotName(PVPWalledGardenBotRef bot)
		{
			// The same player always gets the same bot name. Example: seed -7 and three names
			// gives index 7 % 3 = 1.
			return bot.names[Mathf.Abs(PlayerUniqueSeed) % bot.names.Count];
		}

		public static int PlayerUniqueSeed
		{
			get
			{
				if (Env.Online)
				{
					// Online, the seed is the hash of the player id.
					return zenmetor.Gluon.Gluon.Instance.playerInfo.playerId.GetHashCode();
				}
				else
				{
					// Offline, a generated id is stored in PlayerPrefs once and reused, so the
					// seed does not change between sessions.
					string udid = PlayerPrefs.GetString("GluonLoginId", string.Empty);
					if (string.IsNullOrEmpty(udid))
					{
						udid = AGlucnTools.UDID.Gen();
						PlayerPrefs.SetString("GluonLoginId", udid);
						PlayerPrefs.Save();
					}
					return udid.GetHashCode();
				}
			}
		}
#endregion

#region handlers
		public delegate void OnBuyPackSuccessful(ItemPackRef itemPack, CountableItem.Type currency, int price, bool withConversion);

		private void OnFinishMissionCommandComplete(Cmd_finishMission.Response response, bool isOfferVideoAvailable, float armorSufferedDamage)
		{
			// Hides the modal opened in FinishMission and ends the GameplayRunning state set in
			// StartMission.
			DialogWait.HideModal();
			Env.flags.Reset(EnvFlags.GameplayRunning);
			if (Env.qualitySettings.Quality.currentQuality.disableRuntimeAnalytics)
			{
				Env.gameAnalytics.tutorial.TryProcessQueue();
			}

			MissionRef playedMission = reference.Get<MissionRef>(rules.gameState.LastPlayedMissionID);

			if (playedMission is PVPWalledGardenBotRef)
			{
				if (response.win)
				{
					Analytics.Calculator.SetOpponentVP(Analytics.Calculator.GetOpponentRating() - 1);
				}
				// Walled-garden bot analytics record the VP reward the rules assign to this
				// result.
				Analytics.Calculator.SetPlayerPVP_VPReward(rules.GetRewardsForMission(playedMission, response.win).vp);
			}

			Env.gameAnalytics.PROG__MISSION_ENDED(response.win, playedMission is PVPWalledGardenBotRef);
			Analytics.Calculator.SetPlayerPVPReward(null);
			// Cleared only now. FinishMission still needed the mission to check IsPVP.
			PrototypeGame.Mission = null;
			
			// Session stats are counted only outside the tutorial. The checks below read the
			// counts after the increment, so the first win, first loss and third loss of a mission
			// match 1, 1 and 3.
			if (Env.tutorial == null)
			{
				UpdateMissionSessionStats(response.win);
			}
			if (response.win)
			{
				if (IsFirstWinMissionSession() || Env.tutorial != null)
				{
					Env.playhaven.SetNextPlayhavenOnGUI(() => Env.playhaven.MissionSuccess (playedMission.id, 1));
				}
			}
			else
			{
				if (IsFirstLoseMissionSession())
				{
					Env.playhaven.SetNextPlayhavenOnGUI(() => Env.playhaven.MissionFailure (playedMission.id, 1));
				}
				else if (IsThirdLoseMissionSession())
				{
					Env.playhaven.SetNextPlayhavenOnGUI(() => Env.playhaven.MissionFailure (playedMission.id, 3));
				}
			}

			if (playedMission is PVPWalledGardenBotRef)
			{
				// The reward is computed before rules.FinishMission applies the result, and
				// walled-garden missions get the duel-style result dialog.
				ProcessFinishMission(response.win, isOfferVideoAvailable, armorSufferedDamage, rules.GetRewardsForMission(playedMission, response.win), rules.FinishMission, true);
			}
			else
			{
				ProcessFinishMission(response.win, isOfferVideoAvailable, armorSufferedDamage, rules.GetRewardsForMission(playedMission, response.win), rules.FinishMission, false);
			}
		}

		private void OnFinishDuelCommandComplete(Cmd_finishDuel.Response response, bool isOfferVideoAvailable, float armorSufferedDamage)
		{
			if (response.reward.Win)
			{
				Analytics.Calculator.SetOpponentVP(Analytics.Calculator.GetOpponentRating() - 1);
			}
			// The reward is set only around the mission-ended analytics call and cleared right
			// after.
			Analytics.Calculator.SetPlayerPVPReward(response.reward);
			Env.gameAnalytics.PROG__MISSION_ENDED(response.reward.Win, true);
			Analytics.Calculator.SetPlayerPVPReward(null);
			PrototypeGame.Mission = null;
			// Mail and leaderboards are synced before the duel result is processed.
			Env.SyncMailLeaderboards(() => ProcessFinishDuel(isOfferVideoAvailable, armorSufferedDamage, response.reward, response.mailId, rules.FinishDuel));
		}

		private RewardData CreateRewardDataFromRewardRef(bool win, RewardRef reward)
		{
			// Only win, victory points and the tc vault amount are carried over.
			return new RewardData 
			{ 
				Win = win,
				VictoryPoints = reward.vp,
				ThirdCurrencyVault = reward.tc
			};
		}

		/// <summary>
		/// Processes the finish mission.
		/// </summary>
		/// <param name="win">If set to <c>true</c> win.</param>
		/// <param name="isOfferVideoAvailable">If set to <c>true</c> is video offer available.</param>
		/// <param name="armorSufferedDamage">Armor suffered damage.</param>
		/// <param name="reward">Reward.</param>
		/// <param name="finishingDelegate">Finishing delegate.</param>
		/// <param name="isWalledGarden"></param>
		private void ProcessFinishMission(bool win, bool isOfferVideoAvailable, float armorSufferedDamage, RewardRef reward, Action<bool, bool, DateTime> finishingDelegate, bool isWalledGarden)
		{
			// The level is sampled before and after the finishing delegate. Armor damage is stored
			// after the result is applied.
			int oldLevel = rules.GetPlayerLevel();
			finishingDelegate(win, isOfferVideoAvailable, Env.serverTime.UtcNow);
			ScoreReporter.ReportScore();
			int newLevel = rules.GetPlayerLevel();
			rules.SetArmorSufferedDamageAfterMission(armorSufferedDamage);
			bool hasLeveledUp = (newLevel > oldLevel);
			if (hasLeveledUp)
			{
				RewardRef levelupRewardRef = rules.GetLevelUpReward(newLevel);
				
				if (isWalledGarden)
				{	
					// The level-up path chains result dialog, then level-up dialog, then
					// FinalizeMission. ProcessLevelUpDialogs sends ResultDialogClosed in this
					// path.
					ResultDialog.CreateFromDuel(CreateRewardDataFromRewardRef(win, reward), () => ProcessLevelUpDialogs(levelupRewardRef, newLevel, FinalizeMission));
				}
				else
				{	
					ResultDialog.CreateFromMission(win, reward, () => ProcessLevelUpDialogs(levelupRewardRef, newLevel, FinalizeMission));
				}
			}
			else
			{
				if (isWalledGarden)
				{
					ResultDialog.CreateFromDuel(CreateRewardDataFromRewardRef(win, reward), () =>
					{
						GameMessenger.Get<MessageGame>().Send(MessageGame.Type.ResultDialogClosed);
						FinalizeMission();
					});
				}
				else
				{
					ResultDialog.CreateFromMission(win, reward, () =>
					{
						GameMessenger.Get<MessageGame>().Send(MessageGame.Type.ResultDialogClosed);
						FinalizeMission();	
					});
				}
			}
		}

		/// <summary>
		/// Processes the PVP event score reward (if we are in PVP event)
		/// </summary>
		/// <param name="apWon">Ap won.</param>
		private void ProcessPVPEventScoreReward(long apWon)
		{
			int score = rules.gameState.AP;
			// Rewards cover the score range from before this duel's AP gain up to the current AP.
			// Example: AP 120 with apWon 20 checks 100 to 120.
			List<PVPEventRewardRef> rewards = rules.GetCurrentEventScoreReward(score - apWon, score);
			if (rewards.Count > 0)
			{
				 // All dialogs are created at once, and only the first one finishes the mission
				 // when closed. With no rewards the mission finishes immediately.
				 PVPEventRewardDialog.CreateForScore(rewards[0], () => FinalizeMission());

				for (int i = 1; i < rewards.Count; i++)
				{
					PVPEventRewardDialog.CreateForScore(rewards[i], null);
				}
			}
			else
			{
				FinalizeMission();
			}
		}

		/// <summary>
		/// Processes the finish duel.
		/// </summary>
		/// <param name="isOfferVideoAvailable">If set to <c>true</c> is video offer available.</param>
		/// <param name="armorSufferedDamage">Armor suffered damage.</param>
		/// <param name="reward">Reward.</param>
		/// <param name="mailId">Mail identifier.</param>
		/// <param name="finishingDelegate">Finishing delegate.</param>
		private void ProcessFinishDuel(bool isOfferVideoAvailable, float armorSufferedDamage, RewardData reward, string mailId, Action<RewardData, bool, DateTime> finishingDelegate)
		{
			// Brag data reads ActiveDuelData before the rules finish the duel.
			rules.SetBragData(rules.gameState.ActiveDuelData.opponentId, mailId);
			Env.flags.Reset(EnvFlags.GameplayRunning);
			if (Env.qualitySettings.Quality.currentQuality.disableRuntimeAnalytics) {
				Env.gameAnalytics.tutorial.TryProcessQueue();
			}

			int oldLevel = rules.GetPlayerLevel();
			finishingDelegate(reward, isOfferVideoAvailable, Env.serverTime.UtcNow);
			ScoreReporter.ReportScore();
			int newLevel = rules.GetPlayerLevel();
			rules.SetArmorSufferedDamageAfterMission(armorSufferedDamage);
			bool hasLeveledUp = (newLevel > oldLevel);
			if (hasLeveledUp)
			{
				RewardRef levelupRewardRef = rules.GetLevelUpReward(newLevel);
				// The duel chain is result, then optional level-up, then PVP event score rewards,
				// then FinalizeMission.
				ResultDialog.CreateFromDuel(reward, () => ProcessLevelUpDialogs(levelupRewardRef, newLevel, () => ProcessPVPEventScoreReward(reward.AP)));
			}
			else
			{
				ResultDialog.CreateFromDuel(reward, () => 
				{
					GameMessenger.Get<MessageGame>().Send(MessageGame.Type.ResultDialogClosed);
					ProcessPVPEventScoreReward(reward.AP);
				});
			}
		}

		/// <summary>
		/// Processes the level up dialogs.
		/// </summary>
		/// <param name="levelUpReward">Level up reward.</param>
		/// <param name="level">Level.</param>
		/// <param name="onComplete">On complete.</param>
		private void ProcessLevelUpDialogs(RewardRef levelUpReward, int level, Action onComplete)
		{
			GameMessenger.Get<MessageGame>().Send(MessageGame.Type.ResultDialogClosed);
			GameMessenger.Get<MessageGame>().Send(MessageGame.Type.LevelUpDialogOpened);
			// The GainLevel achievement uses the current level and is flushed at once.
			Env.achievements.Process(AchievementRef.Type.GainLevel, rules.GetPlayerLevel().ToString());
			Env.achievements.Flush();
			LevelUpDialog.Create(level, levelUpReward, () => 
			{
				GameMessenger.Get<MessageGame>().Send(MessageGame.Type.LevelUpDialogClosed);
				onComplete();
			});
		}

		/// <summary>
		/// Finalizes the mission.
		/// </summary>
		private void FinalizeMission()
		{
			// Resets the leaderboard cap so the post-mission sync can go out. The modal stays
			// until that sync completes.
			leaderboardCount = 0;
			DialogWait.ShowModal();
			LoadingScreen.ShowDefaultLoading();
			Env.SyncMailLeaderboards(() => DialogWait.HideModal());
			GameMessenger.Get<MessageGame>().Send(MessageGame.Type.LevelFinished);
		}

		private void Show3CPopupWindow(Action onWindowClosedAction)
		{
			StoryDialog disconnectedNetworkPopUp = StoryDialog.Create(Strings.GetString("LID_3C_POPUP_TITLE"), Strings.GetString("LID_3C_POPUP_MESSAGE"));
			disconnectedNetworkPopUp.SetOnCloseAction(onWindowClosedAction);
		}
#endregion

#region IAP
		public void OnPurchasPackSuccessful ()
		{
			// Calls the delegate with the stored pack and price, paid in hc with conversion.
			// _currentItem, _price and onBuyPackSuccessful must be set first.
			onBuyPackSuccessful (_currentItem, CountableItem.Type.hc, _price, true);
		}

		public ItemPackRef _currentItem;
		public int _price;

		public OnBuyPackSuccessful onBuyPackSuccessful;
		#region Our own
		/// <summary>
		/// Set by PurchaseIAP and read by the result handlers and GetIAPAnalytics, so one purchase
		/// is tracked at a time.
		/// </summary>
		public IAPRef currentIAPRef;

		public void OnPurchaiseCanceled()
		{
			string title = Strings.GetString("LID_CANCELLED_TRANSACTION_TITLE");
			string message = AGlucnUtils.GetString("glucn_purchase_canceled");

			StandardDialog.CreateOK(title, message, null);
			// Cancel and failure each show a dialog, send the analytics event for the current IAP,
			// then end the purchase.
			Env.gameAnalytics.IAPS__PURCHASE_CANCELED(GetIAPAnalytics());
			EndPurchaise();
		}

		public void OnPurchaiseTransactionFailed()
		{
			string title = Strings.GetString("LID_FAILED_TRANSACTION_TITLE");
			string message = AGlucnUtils.GetString("glucn_purchase_failed");

			StandardDialog.CreateOK(title, message, null);
			Env.gameAnalytics.IAPS__PURCHASE_FAILED(GetIAPAnalytics());
			EndPurchaise();
		}

		public void OnPurchaseSuccessful()
		{
			Env.gameAnalytics.IAPS__PURCHASE_SUCCESSFUL(GetIAPAnalytics());
			StoreItemRef itemRef = Env.play.reference.Get<StoreItemRef>(currentIAPRef.Get_store_item_id());
			// Grants the IAP and saves the offline game before the purchased dialog opens.
			AddPurchaisedIAP(currentIAPRef);
			EnvComponent.Instance.SaveOfflineGame();
			IAPPurchaisedDialog.Create(currentIAPRef.Get_store_item_id());
			EndPurchaise();
		}

		public Analytics.IAPContext GetIAPAnalytics()
	    {
	        return new Analytics.IAPContext()
	        {
	            iap = currentIAPRef,
	            origin = Analytics.IAPContext.Origin.STORE
	        };
	    }
		#endregion

		#region 消耗品购买
		public void BuyConsumable(MessageInput.Type currentInputType)
		{
			GlucnDebug.LogError("BuyConsumable currentInputType = "+currentInputType);

			string product = string.Empty;
			// The medkit product depends on channel and SIM type, and otherwise on whether the
			// first medkit has already been used. Other inputs get their product id from
			// IAPConfigs.
			if(currentInputType == MessageInput.Type.UseMedkit){
				if(AGlucnTools.Settings.GetChannel() == GlucnChannelType.Gc_Unicom || AGlucnTools.Settings.GetChannel() == GlucnChannelType.Gc_TencentMobileGames || AGlucnTools.Settings.GetChannel() == GlucnChannelType.Gc_AnZhi || AGlucnTools.Utils.GetSimCardType().Equals("ct")){
					product = "com.zenmetor.contractkiller3.medical";
				}else{
					GlucnDebug.LogError("Env.play.rules.gameState.medcialFirstUsed = "+Env.play.rules.gameState.medcialFirstUsed);
					if(Env.play.rules.gameState.medcialFirstUsed){
						product = "com.zenmetor.contractkiller3.medical";
					}else{
						product = "com.zenmetor.contractkiller3.medical_first";
					}
				}
			}else{
				product = IAPConfigs.GetConsumableProductID(currentInputType);
			}
			// With no product, the game is neither paused nor charged.
			if(string.IsNullOrEmpty(product)){//不包含知道的物品
				return;
			}

			ShowPauseDialog();
			AGlucnTools.IAP.BuyProduct(product);
		}

		public void ShowPauseDialog()
		{
			GameMessenger.Get<MessageInput>().Send(MessageInput.Type.Pause,true);
		}

		public void HidePauseDialog()
		{
		}

		public void OnPurchaseConsumbleSuccessful(string productID)
		{
			GlucnDebug.LogDebug("OnPurchaseConsumbleSuccessful productID = "+productID);

			// Always adds exactly one item. The toast receives the consumable name and that count.
			int count = 1;
			string consumbleName = GetConsumbleName (productID);
			CountableItem.Type itemType = GetConsumbleType (productID);

			GlucnDebug.LogError("itemType = "+itemType);
			AGlucnTools.Utils.ShowToastMessage(string.Format(AGlucnUtils.GetString("glucn_purchase_successful"), consumbleName, count));

			Env.play.rules.gameState.Inventory.AddCountableItem (itemType, 1);
			GameMessenger.Get<MessageCountableAmountChanged>().Send(CountableItem.id(itemType), Env.play.rules.GetAmount(itemType));
			//把购买物品加到游戏里
		}

		public string GetConsumbleName(string productID){
			// Unknown product ids yield an empty name.
			switch (productID) {
			case "com.zenmetor.contractkiller3.knife":
				return AGlucnUtils.GetString("glucn_knife_text");
			case "com.zenmetor.contractkiller3.grenade":
				return AGlucnUtils.GetString("LID_TM_TITLE_MISSION_GRENADE_TUTORIAL");
			case "com.zenmetor.contractkiller3.rocket":
				return AGlucnUtils.GetString("glucn_rocket_text");
			case "com.zenmetor.contractkiller3.medical":
			case "com.zenmetor.contractkiller3.medical_first":
				return AGlucnUtils.GetString("glucn_medical_text");
			default:
				return string.Empty;
			}
		}

		public CountableItem.Type GetConsumbleType(string productID){
			// Unknown product ids fall through to the knife type.
			switch (productID) {
			case "com.zenmetor.contractkiller3.knife":
				return CountableItem.Type.knife;
			case "com.zenmetor.contractkiller3.grenade":
				return CountableItem.Type.sticky_grenade;
			case "com.zenmetor.contractkiller3.rocket":
				return CountableItem.Type.law_rocket;
			case "com.zenmetor.contractkiller3.medical":
			case "com.zenmetor.contractkiller3.medical_first":
				return CountableItem.Type.medkit;
			default:
				return CountableItem.Type.knife;
			}
		}
		#endregion

		public void PurchaseIAP(IAPRef iapRef, bool fromVgp)
		{
			StoreItemRef storeItem = Env.play.reference.Get<StoreItemRef>(iapRef.Get_store_item_id());
			string itemName = Env.play.GetLocalizedName(storeItem);
			Analytics.IAPContext analyticsContext = new Analytics.IAPContext();
			analyticsContext.iap = iapRef;
			analyticsContext.origin = Analytics.IAPContext.Origin.STORE;
			// Reports the click before anything else, then disables auto-resolve before the
			// platform purchase starts.
			Env.gameAnalytics.IAPS__PURCHASE_CLICKED(analyticsContext);
			//Don't connect to the server during the operation
			Env.netflow.DisableAutoResolver();

			GlucnDebug.LogError("PurchaseIAP productID = "+iapRef.product_id);
			currentIAPRef = iapRef;
			// Product ids are lowercased before the hidden-product check and the purchase. Hidden
			// products go through the third-party SDK call unless the channel is the one excluded
			// here.
			if(IAPConfigs.GetHiddenProductID().Contains(iapRef.product_id.ToLower()) && AGlucnTools.Settings.GetChannel() != GlucnChannelType.Gc_Number1Store){//如果是hidden类型，购买完以后不提示
				AGlucnTools3rdSDK.BuyProduct(iapRef.product_id.ToLower());
			}else{
				AGlucnTools.IAP.BuyProduct(iapRef.product_id.ToLower());
			}
		}

		private void OnValidationResponseRecieved(Cmd_validateIAP.Response response, bool fromVgp)
		{
			if (fromVgp)
			{
				Env.playhaven.SendVgpResolutionRequest(PlayHaven.PurchaseResolution.Bought);

			}
			EndPurchaise();

		}

		public void EndValidationIAP (IAPRef iapRef, Analytics.IAPContext analyticsContext)
		{
			// Revenue is tracked first. One build flavor shows no dialog here, one starts a
			// coroutine dialog, and all others create it directly.
			Env.gameAnalytics.TrackRevenue(analyticsContext);
			if(AJavaTools.Properties.IsBuildAmazon()){//海外版本购买提示在IAPManager发消息处
			}else if(AJavaTools.Properties.IsBuildTStore()){
				EnvComponent.Instance.StartCoroutine (IAPPurchaisedDialog.AndroidCreate(iapRef.Get_store_item_id()));
			}else{
				IAPPurchaisedDialog.Create(iapRef.Get_store_item_id());
			}
		}

		private void OnPurchaiseCanceled(string itemName, bool fromVgp, Analytics.IAPContext analyticsContext)
		{
			string title = Strings.GetString("LID_CANCELLED_TRANSACTION_TITLE");
			string message = Strings.GetStringFormat("LID_CANCELLED_TRANSACTION_MESSAGE", itemName);

			if (fromVgp)
			{
				Env.playhaven.SendVgpResolutionRequest(PlayHaven.PurchaseResolution.Cancelled);
			}
			StandardDialog.CreateOK(title, message, null);
			EndPurchaise();
			Env.gameAnalytics.IAPS__PURCHASE_CANCELED(analyticsContext);
		}

		private void OnPurchaiseDeniedByParentalControl(string itemName, bool fromVgp, Analytics.IAPContext analyticsContext)
		{
			string title = Strings.GetString("LID_DENIED_TRANSACTION_TITLE");
			string message = Strings.GetStringFormat("LID_DENIED_TRANSACTION_MESSAGE", itemName);

			if (fromVgp)
			{
				Env.playhaven.SendVgpResolutionRequest(PlayHaven.PurchaseResolution.Error);
			}
			if(!AJavaTools.Properties.IsBuildAmazon()){//对于亚马逊本地已做提示，无需再显示
			StandardDialog.CreateOK(title, message, null);
			}
			EndPurchaise();
			// Parental-control denials are reported with fail code 4. Other failures pass their
			// error code through.
			analyticsContext.failCode = 4;
			Env.gameAnalytics.IAPS__PURCHASE_FAILED(analyticsContext);
		}

		private void OnPurchaiseTransactionFailed(int errCore, string itemName, bool fromVgp, Analytics.IAPContext analyticsContext)
		{
			string title = Strings.GetString("LID_FAILED_TRANSACTION_TITLE");
			string message = Strings.GetStringFormat("LID_FAILED_TRANSACTION_MESSAGE", itemName);

			if (fromVgp)
			{
				Env.playhaven.SendVgpResolutionRequest(PlayHaven.PurchaseResolution.Error);
			}
			if(!AJavaTools.Properties.IsBuildAmazon()){//对于亚马逊本地已做提示，无需再显示
				StandardDialog.CreateOK(title, message, null);
			}
			EndPurchaise();
			analyticsContext.failCode = errCore;
			Env.gameAnalytics.IAPS__PURCHASE_FAILED(analyticsContext);
		}

		public void EndPurchaise()
		{
			Env.netflow.DisableAutoResolver();
		}
#endregion

#region Private functions
		private string GetStatName(bool win)
		{
			string statName = string.Empty;
			if (win)
			{
				// Keys are prefix plus the order number of the last played mission. Example:
				// winning a mission with order 7 uses "complete_mission_7".
				statName = "complete_mission_";
			}
			else
			{
				statName = "failure_mission_";
			}

			return statName + reference.Get<MissionRef>(rules.gameState.LastPlayedMissionID).order_number.ToString();
		}

		private bool IsFirstWinMissionSession()
		{ 
			return PlayerPrefs.GetInt(GetStatName(true), 0) == 1;
		}

		private bool IsFirstLoseMissionSession()
		{ 
			return  PlayerPrefs.GetInt(GetStatName(false), 0) == 1;
		}

		private bool IsThirdLoseMissionSession()
		{ 
			return PlayerPrefs.GetInt(GetStatName(false), 0) == 3;
		}

		private void UpdateMissionSessionStats(bool win)
		{
			string statName = GetStatName(win);
			// PlayerPrefs counter, starting from 0 when absent.
			int statValue = PlayerPrefs.GetInt(statName, 0) + 1;
			PlayerPrefs.SetInt(statName, statValue);
		}

		private void AddUpgradeWithTimer(string upgrade)
		{
			string upgradesString = PlayerPrefs.GetString(UPGRADE_STARTED_WITH_TIMER);
			// Appends with a comma separator, and duplicates are not filtered.
			upgradesString = upgradesString + (!string.IsNullOrEmpty(upgradesString) ? "," : string.Empty) + upgrade;
			PlayerPrefs.SetString(UPGRADE_STARTED_WITH_TIMER, upgradesString);
		}

		public string[] GetUpgradesStartedWithTimer()
		{
			string upgradesString = PlayerPrefs.GetString(UPGRADE_STARTED_WITH_TIMER);
			// An empty stored string splits into one empty entry, which
			// UpdateUpgradesStartedWithTimer skips.
			return upgradesString.Split(",".ToCharArray());
		}

		public void UpdateUpgradesStartedWithTimer()
		{
			string upgradesString = string.Empty;
			string[] upgrades = GetUpgradesStartedWithTimer();
			// Rebuilds the list, keeping only ids whose store item and upgrade still resolve and
			// whose upgrade is not yet in the inventory. Example: "a,b" with b's upgrade owned
			// becomes "a".
			for (int i = 0; i < upgrades.Length; ++i)
			{
				if (string.IsNullOrEmpty(upgrades[i]))
				{
					continue;
				}

				StoreItemRef itemRef = reference.Find<StoreItemRef>(upgrades[i]);
				if (itemRef != null)
				{
					UpgradeRef upgradeRef = reference.Find<UpgradeRef>(itemRef.Get_item_id());
					if (upgradeRef != null)
					{
						if ((upgradeRef is BaseUpgradeRef && !rules.gameState.Inventory.GetBaseUpgrades().Contains(upgradeRef.id))
							|| (upgradeRef is WeaponUpgradeRef && !rules.gameState.Inventory.GetWeaponUpgrades().Contains(upgradeRef.id)))
						{
							upgradesString = upgradesString + (!string.IsNullOrEmpty(upgradesString) ? "," : string.Empty) + upgrades[i];
						}
					}
				}
			}
			PlayerPrefs.SetString(UPGRADE_STARTED_WITH_TIMER, upgradesString);
		}
		#endregion
	}
}
