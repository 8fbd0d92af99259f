/*
 * Answers game-server requests locally instead of over the network. Each SendCmd_ override builds
 * its response from the in-memory game state, reference data and fixed sample values, then hands
 * it to the callback. Most of them also write Env.play.rules.gameState to offline_progress.json
 * through SaveOfflineGame. The load and startSession commands read that file back through
 * LoadOfflineGame, which falls back to an initial state if reading or decoding fails. Some
 * responses are held back through SimulateDelay or an ActionSequence, and the matchmaking replies
 * come from static builders that share one opponent id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.JSON;
using UnityEngine;

namespace Services
{
    public class CGSOffline : CGS
    {
        /// <summary>
        /// Records a named lock and the real time it started, so Update can tell when its duration
        /// has passed.
        /// </summary>
        private class LockData
        {
            private readonly string _id;
            private readonly float _duration;
            /// <summary>
            /// Set once from Time.realtimeSinceStartup in the constructor, so game time scaling
            /// does not change when the lock expires.
            /// </summary>
            private float _lockStartTime;

            public LockData(string id, float duration)
            {
                _id = id;
                _duration = duration;
                _lockStartTime = Time.realtimeSinceStartup;
            }

            public string id { get { return _id; } }

            /// <summary>
            /// Returns true only strictly after start plus duration. For example, a lock started at
            /// 10.0 s with duration 2.5 is still live at exactly 12.5 s and expired at 12.51 s.
            /// </summary>
            public bool IsExpired()
            {
                return Time.realtimeSinceStartup > _lockStartTime + _duration;
            }

            /// <summary>
            /// Used by Update when it logs the unlock.
            /// </summary>
            public override string ToString()
            {
                return string.Format("id = {0}, duration = {1}", _id, _duration);
            }
        }

        /// <summary>
        /// Used as the opponent id in both the opponent stats and the duel data, so the two parts
        /// of a findOpponent reply point at the same opponent.
        /// </summary>
        private const string OPPONENT_ID = "42";
        private const string OPPONENT_NAME = "trololosha";

        public CGSOffline()
        {
        }

        #region Saves handling
        /// <summary>
        /// Writes the current rules game state as JSON in UTF-8 to offline_progress.json, the same
        /// file LoadOfflineGame reads. The save is a snapshot of Env.play.rules.gameState at the
        /// moment of the call, so where it sits relative to the callback decides which changes it
        /// captures.
        /// </summary>
        public void SaveOfflineGame()
        {
            var content = JSONCodec.Encode(Env.play.rules.gameState, true);
            StorageManager.Write("offline_progress.json", Encoding.UTF8.GetBytes(content));
        }

        /// <summary>
        /// Returns the saved state, or an initial one from the reference data if any step throws.
        /// That covers a missing file, bad JSON, or a failure in the null-value fix-up.
        /// </summary>
        public GameState LoadOfflineGame()
        {
            GameState gameState = null;
            try
            {
                var bytes = Encoding.UTF8.GetString(StorageManager.Read("offline_progress.json"));
                gameState = JSONCodec.Decode<GameState>(bytes);
                // Runs the null-value fix-up on the decoded state, so fields missing from an older
                // or partial save are set before the state is used.
                GameStateUtils.CheckAndFixNullValues(gameState);
            }
            catch (Exception)
            {
                // The exception is swallowed, so the caller always gets a state object and a
                // broken save is replaced by a fresh one rather than reported.
                Debug.LogError("Exception reading local save, assigning initial game state.");
                gameState = GameStateFactory.CreateInitial(Env.play.reference);
            }
            // Overwrites the current event name after both the load and the fallback path. The
            // returned state therefore always carries this event, whatever was saved.
            gameState.PlayerData.CurrentEventName = "test_event01";
            return gameState;
        }
        #endregion

        #region request handling
        /// <summary>
        /// Replies with the state read from disk, the current UTC time and one sample leaderboard.
        /// The sequence holds only an ActionCall with no delay step.
        /// </summary>
        public override void SendCmd_load(Cmd_load.Request.Parameters args, System.Action<Cmd_load.Response> onResponse)
        {
            // The same name fills both leaderboard fields of the single entry below.
            var sampleLeaderboard = "TopScoreVP";
            new ActionSequence(new ActionCall(() =>
            {
                LangUtils.InvokeEvent(onResponse, new Cmd_load.Response
                {
                    data = LoadOfflineGame(),
                    serverTime = DateTime.UtcNow,
                    lastLeaderboardSync = DateTime.UtcNow,
                    activeLeaderboards = new List<LeaderboardInfo>
                    {
                        new LeaderboardInfo
                        {
                            // The leaderboard window opens now and closes one hour later, e.g. a
                            // 12:00 UTC call yields 12:00 to 13:00.
                            start = DateTime.UtcNow,
                            end = DateTime.UtcNow + new TimeSpan(1, 0, 0),
                            leaderboard = sampleLeaderboard,
                            leaderboardZenmetorOnName = sampleLeaderboard,
                        },
                    },
                });
            })).Start();
        }

        /// <summary>
        /// Returns the same kind of payload as SendCmd_load: the save file is read again, so the
        /// session starts from what was last written to disk.
        /// </summary>
        public override void SendCmd_startSession(Cmd_startSession.Request.Parameters args, System.Action<Cmd_startSession.Response> onResponse)
        {
            var sampleLeaderboard = "TopScoreVP";
            new ActionSequence(new ActionCall(() =>
            {
                LangUtils.InvokeEvent(onResponse, new Cmd_startSession.Response
                {
                    data = LoadOfflineGame(),
                    serverTime = DateTime.UtcNow,
                    lastLeaderboardSync = DateTime.UtcNow,
                    activeLeaderboards = new List<LeaderboardInfo>
                    {
                        new LeaderboardInfo
                        {
                            start = DateTime.UtcNow,
                            end = DateTime.UtcNow + new TimeSpan(1, 0, 0),
                            leaderboard = sampleLeaderboard,
                            leaderboardZenmetorOnName = sampleLeaderboard,
                        }
                    },
                });
            }
                )).Start();
        }

        /// <summary>
        /// Nothing is checked. The state is saved and an empty response is returned at once.
        /// </summary>
        public override void SendCmd_validateIAP(string productId, Cmd_validateIAP.Request.Parameters args, System.Action<Cmd_validateIAP.Response> onResponse)
        {
            SaveOfflineGame();
            LangUtils.InvokeEvent(onResponse, new Cmd_validateIAP.Response());
        }

        /// <summary>
        /// The cheat commands below all just save and return an empty response. Their arguments are
        /// not read.
        /// </summary>
        public override void SendCmd_cheat(Cmd_cheat.Request.Parameters args, System.Action<Cmd_cheat.Response> onResponse)
        {
            SaveOfflineGame();
            LangUtils.InvokeEvent(onResponse, new Cmd_cheat.Response());
        }

        public override void SendCmd_cheatChangeMaxOpponentsCount(Cmd_cheatChangeMaxOpponentsCount.Request.Parameters args,
            System.Action<Cmd_cheatChangeMaxOpponentsCount.Response> onResponse)
        {
            SaveOfflineGame();
            LangUtils.InvokeEvent(onResponse, new Cmd_cheatChangeMaxOpponentsCount.Response());
        }

        public override void SendCmd_cheatChangeBlockingTime(Cmd_cheatChangeBlockingTime.Request.Parameters args,
            System.Action<Cmd_cheatChangeBlockingTime.Response> onResponse)
        {
            SaveOfflineGame();
            LangUtils.InvokeEvent(onResponse, new Cmd_cheatChangeBlockingTime.Response());
        }

        public override void SendCmd_cheatFindOpponents(Cmd_cheatFindOpponents.Request.Parameters args, System.Action<Cmd_cheatFindOpponents.Response> onResponse)
        {
            SaveOfflineGame();
            LangUtils.InvokeEvent(onResponse, new Cmd_cheatFindOpponents.Response());
        }

        /// <summary>
        /// Saves before replying, so the file holds the state from before the mission starts.
        /// </summary>
        public override void SendCmd_startMission(Cmd_startMission.Request.Parameters args, System.Action<Cmd_startMission.Response> onResponse)
        {
            SaveOfflineGame();
            LangUtils.InvokeEvent(onResponse, new Cmd_startMission.Response());
        }

        /// <summary>
        /// Echoes the client's win flag back. The save runs after the callback, so any change the
        /// callback makes to the game state before returning is written too.
        /// </summary>
        public override void SendCmd_finishMission(Cmd_finishMission.Request.Parameters args, System.Action<Cmd_finishMission.Response> onResponse)
        {
            LangUtils.InvokeEvent(onResponse, new Cmd_finishMission.Response
            {
                win = args.result.win,
                serverTime = DateTime.UtcNow,
            });
            SaveOfflineGame();
        }

        /// <summary>
        /// Replies after a one-second delay, then saves. Both happen inside the delayed action, not
        /// when this method returns.
        /// </summary>
        public override void SendCmd_findWGOpponent(Action onResponse)
        {
            SimulateDelay(1, () =>
            {
                LangUtils.InvokeEvent(onResponse);
                SaveOfflineGame();
            });
        }

        /// <summary>
        /// After one second, builds the fixed sample opponent. If the request names an opponent,
        /// that id replaces the default in both the stats and the duel data, so the two stay equal;
        /// a null id keeps the built-in one.
        /// </summary>
        public override void SendCmd_findOpponent(Cmd_findOpponent.Request.Parameters args, System.Action<Cmd_findOpponent.Response> onResponse)
        {
            SimulateDelay(1, () =>
            {
                var response = CreateFindOpponentResponse();
                if (args.opponentID != null) response.opponentStats.id = response.duelData.opponentId = args.opponentID;
                LangUtils.InvokeEvent(onResponse, response);
                SaveOfflineGame();
            });
        }

        /// <summary>
        /// Returns an empty response immediately and saves afterwards.
        /// </summary>
        public override void SendCmd_startDuel(Cmd_startDuel.Request.Parameters args, System.Action<Cmd_startDuel.Response> onResponse)
        {
            var response = new Cmd_startDuel.Response();
            LangUtils.InvokeEvent(onResponse, response);

            SaveOfflineGame();
        }

        /// <summary>
        /// Builds the duel reward from the client's win flag alone. A win gives 10 of each listed
        /// value and a loss gives 1. Victory points are the only value taken from reference data,
        /// under the key vp_win or vp_lose.
        /// </summary>
        public override void SendCmd_finishDuel(Cmd_finishDuel.Request.Parameters args, System.Action<Cmd_finishDuel.Response> onResponse)
        {
            LangUtils.InvokeEvent(onResponse, new Cmd_finishDuel.Response
            {
                reward = new RewardData
                {
                    Win = args.result.win,
                    Experience = args.result.win ? 10 : 1,
                    SoftCurrency = args.result.win ? 10: 1,
                    ThirdCurrencyVault = args.result.win ? 10 : 1,
                    ThirdCurrencySupply = args.result.win ? 10 : 1,
                    VictoryPoints = RefUtils.GetInt(Env.play.reference, args.result.win ? "vp_win" : "vp_lose"),
                    AP = args.result.win ? 10 : 1,
                },
                mailId = "mail1",
                serverTime = DateTime.UtcNow,
            });
            // Saved after the callback, so reward changes the callback applies to the state at
            // once are included.
            SaveOfflineGame();
        }

        /// <summary>
        /// Checks affordability with the local rules at the current server time and answers "OK" or
        /// "Error". No currency or item change happens here. The state is saved before the check
        /// and again after the reply.
        /// </summary>
        public override void SendCmd_buyWeaponUpgrade(Cmd_buyWeaponUpgrade.Request.Parameters args, System.Action<Cmd_buyWeaponUpgrade.Response> onResponse)
        {
            SaveOfflineGame();
            // The same CanBeBought call is shared by all buy commands, so every item type is
            // judged by one rule set using the request's item, currency type, amount and
            // conversion flag.
            var canBeBought = Env.play.rules.CanBeBought(args.itemId, args.currencyType, args.currencyAmount, args.withConversion, Env.serverTime.UtcNow);
            if (canBeBought)
            {
                LangUtils.InvokeEvent(onResponse, new Cmd_buyWeaponUpgrade.Response
                {
                    result = "OK"
                });
            }
            else
            {
                LangUtils.InvokeEvent(onResponse, new Cmd_buyWeaponUpgrade.Response
                {
                    result = "Error"
                });
            }
            SaveOfflineGame();
        }

        public override void SendCmd_buyBaseUpgrade(Cmd_buyBaseUpgrade.Request.Parameters args, System.Action<Cmd_buyBaseUpgrade.Response> onResponse)
        {
            SaveOfflineGame();
            var canBeBought = Env.play.rules.CanBeBought(args.itemId, args.currencyType, args.currencyAmount, args.withConversion, Env.serverTime.UtcNow);
            if (canBeBought)
            {
                LangUtils.InvokeEvent(onResponse, new Cmd_buyBaseUpgrade.Response
                {
                    result = "OK"
                });
            }
            else
            {
                LangUtils.InvokeEvent(onResponse, new Cmd_buyBaseUpgrade.Response
                {
                    result = "Error"
                });
            }
            SaveOfflineGame();
        }

        /// <summary>
        /// Same check as the upgrades, but the state is saved only before the check, so changes
        /// made by the callback are not written here.
        /// </summary>
        public override void SendCmd_buyWeapon(Cmd_buyWeapon.Request.Parameters args, System.Action<Cmd_buyWeapon.Response> onResponse)
        {
            SaveOfflineGame();
            var canBeBought = Env.play.rules.CanBeBought(args.itemId, args.currencyType, args.currencyAmount, args.withConversion, Env.serverTime.UtcNow);
            if (canBeBought)
            {
                LangUtils.InvokeEvent(onResponse, new Cmd_buyWeapon.Response
                {
                    result = "OK"
                });
            }
            else
            {
                LangUtils.InvokeEvent(onResponse, new Cmd_buyWeapon.Response
                {
                    result = "Error"
                });
            }
        }

        /// <summary>
        /// Saves only before the check, like SendCmd_buyWeapon.
        /// </summary>
        public override void SendCmd_buyBaseUnitSet(Cmd_buyBaseUnitSet.Request.Parameters args, System.Action<Cmd_buyBaseUnitSet.Response> onResponse)
        {
            SaveOfflineGame();
            var canBeBought = Env.play.rules.CanBeBought(args.itemId, args.currencyType, args.currencyAmount, args.withConversion, Env.serverTime.UtcNow);
            if (canBeBought)
            {
                LangUtils.InvokeEvent(onResponse, new Cmd_buyBaseUnitSet.Response
                {
                    result = "OK"
                });
            }
            else
            {
                LangUtils.InvokeEvent(onResponse, new Cmd_buyBaseUnitSet.Response
                {
                    result = "Error"
                });
            }
        }

        /// <summary>
        /// Saves both before and after the reply, like the upgrade purchases.
        /// </summary>
        public override void SendCmd_buyCountable(Cmd_buyCountable.Request.Parameters args, System.Action<Cmd_buyCountable.Response> onResponse)
        {
            SaveOfflineGame();
            var canBeBought = Env.play.rules.CanBeBought(args.itemId, args.currencyType, args.currencyAmount, args.withConversion, Env.serverTime.UtcNow);
            if (canBeBought)
            {
                LangUtils.InvokeEvent(onResponse, new Cmd_buyCountable.Response
                {
                    result = "OK"
                });
            }
            else
            {
                LangUtils.InvokeEvent(onResponse, new Cmd_buyCountable.Response
                {
                    result = "Error"
                });
            }
            SaveOfflineGame();
        }

        /// <summary>
        /// Saves only before the check.
        /// </summary>
        public override void SendCmd_buyItemPack(Cmd_buyItemPack.Request.Parameters args, System.Action<Cmd_buyItemPack.Response> onResponse)
        {
            SaveOfflineGame();
            var canBeBought = Env.play.rules.CanBeBought(args.itemId, args.currencyType, args.currencyAmount, args.withConversion, Env.serverTime.UtcNow);
            if (canBeBought)
            {
                LangUtils.InvokeEvent(onResponse, new Cmd_buyItemPack.Response
                {
                    result = "OK"
                });
            }
            else
            {
                LangUtils.InvokeEvent(onResponse, new Cmd_buyItemPack.Response
                {
                    result = "Error"
                });
            }
        }

        /// <summary>
        /// Saves only before the check.
        /// </summary>
        public override void SendCmd_buyArmor(Cmd_buyArmor.Request.Parameters args, System.Action<Cmd_buyArmor.Response> onResponse)
        {
            SaveOfflineGame();
            var canBeBought = Env.play.rules.CanBeBought(args.itemId, args.currencyType, args.currencyAmount, args.withConversion, Env.serverTime.UtcNow);
            if (canBeBought)
            {
                LangUtils.InvokeEvent(onResponse, new Cmd_buyArmor.Response
                {
                    result = "OK"
                });
            }
            else
            {
                LangUtils.InvokeEvent(onResponse, new Cmd_buyArmor.Response
                {
                    result = "Error"
                });
            }
        }

        /// <summary>
        /// Always answers "OK" without checking whether the item is owned.
        /// </summary>
        public override void SendCmd_equipItem(Cmd_equipItem.Request.Parameters args, System.Action<Cmd_equipItem.Response> onResponse)
        {
            SaveOfflineGame();
            LangUtils.InvokeEvent(onResponse, new Cmd_equipItem.Response
            {
                result = "OK"
            });
        }

        /// <summary>
        /// Draws the box's contents locally: one weighted draw per unit of the box amount. Only
        /// items the rules say can still be added are candidates. The state is saved before the
        /// draws, and the list of drawn store item ids is delivered one second later.
        /// </summary>
        public override void SendCmd_buyAndOpenMysteryBox(Cmd_buyAndOpenMysteryBox.Request.Parameters args, System.Action<Cmd_buyAndOpenMysteryBox.Response> onResponse)
        {
            SaveOfflineGame();
            // Looks up the box by the request's item id in the reference data.
            var mysteryBoxRef = Env.play.reference.Get<MysteryBoxRef>(args.itemId);
            var drop = new List<string>();
            for (int i = 0; i < mysteryBoxRef.Get_amount(); i++)
            {
                // Filters box entries through their store item's item_id. The Where is lazy, so
                // the filter runs again on each pass when ToDictionary enumerates it.
                var possibleItems =
                    mysteryBoxRef.items.Where(item => Env.play.rules.CanBeAdded(Env.play.reference.Get<StoreItemRef>(item.storeItemId).item_id));

                // Weights are keyed by store item id. Two entries with the same storeItemId would
                // make ToDictionary throw an ArgumentException. The returned key is a store item
                // id.
                var drawn = LangUtils.GetRandomByWeights(possibleItems.ToDictionary(item => item.storeItemId, item => item.weight));
                drop.Add(drawn);
            }

            // The drop is already fixed before the delay, so the delay only affects when the
            // callback sees it.
            SimulateDelay(1, () =>
            {
                LangUtils.InvokeEvent(onResponse, new Cmd_buyAndOpenMysteryBox.Response
                {
                    droppedItems = drop,
                });
            });
        }

        /// <summary>
        /// Always answers "OK".
        /// </summary>
        public override void SendCmd_unlockRepeatableMissionsSet(Cmd_unlockRepeatableMissionsSet.Request.Parameters args, System.Action<Cmd_unlockRepeatableMissionsSet.Response> onResponse)
        {
            SaveOfflineGame();
            LangUtils.InvokeEvent(onResponse, new Cmd_unlockRepeatableMissionsSet.Response { result = "OK" });
        }

        /// <summary>
        /// Saves and returns an empty response.
        /// </summary>
        public override void SendCmd_consumeEnergyItem(Cmd_consumeEnergyItem.Request.Parameters args, System.Action<Cmd_consumeEnergyItem.Response> onResponse)
        {
            SaveOfflineGame();
            LangUtils.InvokeEvent(onResponse, new Cmd_consumeEnergyItem.Response());
        }

        /// <summary>
        /// After a one-second delay, returns the same single sample leaderboard as load, with a new
        /// one-hour window starting at the moment the callback runs. Nothing is saved.
        /// </summary>
        public override void SendCmd_leaderboardsSync(Cmd_leaderboardsSync.Request.Parameters args, System.Action<Cmd_leaderboardsSync.Response> onResponse)
        {
            var sampleLeaderboard = "TopScoreVP";
            new ActionSequence(new ActionDelayRealtimeSec(1), new ActionCall(() =>
            {
                LangUtils.InvokeEvent(onResponse, new Cmd_leaderboardsSync.Response
                {
                    lastLeaderboardSync = DateTime.UtcNow,
                    activeLeaderboards = new List<LeaderboardInfo>
                    {
                        new LeaderboardInfo
                        {
                            start = DateTime.UtcNow,
                            end = DateTime.UtcNow + new TimeSpan(1, 0, 0),
                            leaderboard = sampleLeaderboard,
                            leaderboardZenmetorOnName = sampleLeaderboard
                        }
                    },
                });
            })).Start();
        }

        /// <summary>
        /// The settings in the arguments are not read. Only the current state is saved.
        /// </summary>
        public override void SendCmd_setGameSettings(Cmd_setGameSettings.Request.Parameters args, System.Action<Cmd_setGameSettings.Response> onResponse)
        {
            SaveOfflineGame();
            LangUtils.InvokeEvent(onResponse, new Cmd_setGameSettings.Response());
        }

        /// <summary>
        /// After one second, answers "OK" and saves. The callback runs before the save.
        /// </summary>
        public override void SendCmd_setTutorialStep(Cmd_setTutorialStep.Request.Parameters args, System.Action<Cmd_setTutorialStep.Response> onResponse)
        {
            SimulateDelay(1, () =>
            {
                LangUtils.InvokeEvent(onResponse, new Cmd_setTutorialStep.Response
                {
                    result = "OK"
                });
                SaveOfflineGame();
            });
        }

        /// <summary>
        /// Here the save runs before the callback, unlike setTutorialStep, so changes made by the
        /// callback are not in this write.
        /// </summary>
        public override void SendCmd_processAchievement(Cmd_processAchievement.Request.Parameters args, System.Action<Cmd_processAchievement.Response> onResponse)
        {
            SimulateDelay(1, () =>
            {
                SaveOfflineGame();
                LangUtils.InvokeEvent(onResponse, new Cmd_processAchievement.Response()
                {
                    result = "OK"
                });
            });
        }


        /// <summary>
        /// Saves then answers "OK" after one second. The achievements are not changed here.
        /// </summary>
        public override void SendCmd_resetAchievements(Cmd_resetAchievements.Request.Parameters args, System.Action<Cmd_resetAchievements.Response> onResponse)
        {
            SimulateDelay(1, () =>
            {
                SaveOfflineGame();
                LangUtils.InvokeEvent(onResponse, new Cmd_resetAchievements.Response()
                {
                    result = "OK"
                });
            });
        }

        /// <summary>
        /// The requested nickname is not read. After one second, an empty response is sent and the
        /// state is saved.
        /// </summary>
        public override void SendCmd_changeNickname(Cmd_changeNickname.Request.Parameters args, System.Action<Cmd_changeNickname.Response> onResponse)
        {
            SimulateDelay(1, () =>
            {
                LangUtils.InvokeEvent(onResponse, new Cmd_changeNickname.Response());
                SaveOfflineGame();
            });
        }

        /// <summary>
        /// Replies at once with only the current UTC time. The uniqueness domain and time-critical
        /// flag are not used, and nothing is saved.
        /// </summary>
        public override void SendCmd_checkPartnerCurrency(Cmd_checkPartnerCurrency.Request.Parameters args, Action<Cmd_checkPartnerCurrency.Response> onResponse, object domainOfUniqueness, bool isTimeCritical)
        {
            LangUtils.InvokeEvent(onResponse, new Cmd_checkPartnerCurrency.Response { serverTime = DateTime.UtcNow });
        }

        public override void SendCmd_markMailMessagesAsRead(Cmd_markMailMessagesAsRead.Request.Parameters args, Action<Cmd_markMailMessagesAsRead.Response> onResponse)
        {
            // Each requested id is marked as read through Env.mail with null as the second
            // argument, then the state is saved after the reply.
            args.idContainer.ids.ForEach(id => Env.mail.MarkAsReadZenmetorOn(id, null));
            LangUtils.InvokeEvent(onResponse, new Cmd_markMailMessagesAsRead.Response());
            SaveOfflineGame();
        }

        /// <summary>
        /// Saves and returns an empty response.
        /// </summary>
        public override void SendCmd_ratedOrDeniedButtonPressed(Cmd_ratedOrDeniedButtonPressed.Request.Parameters args, Action<Cmd_ratedOrDeniedButtonPressed.Response> onResponse)
        {
            SaveOfflineGame();
            LangUtils.InvokeEvent(onResponse, new Cmd_ratedOrDeniedButtonPressed.Response());
        }

        /// <summary>
        /// Works out the supply result locally at the current server time. It reads the stored
        /// player data but does not change it, and lastTimeOfCollectSupply returns the stored value
        /// unchanged.
        /// </summary>
        public override void SendCmd_collectSupply(Cmd_collectSupply.Request.Parameters args, Action<Cmd_collectSupply.Response> onResponse)
        {
            // Both values below are computed before the callback runs, so they reflect the state
            // as it was when the request was made.
            var amount = Env.play.rules.GetCollectableSupplyCount(Env.serverTime.UtcNow);
            var tcInSupply = Env.play.rules.gameState.Inventory.ThirdCurrency;

            // Example: SupplyCount 5, collectable amount 3 and ThirdCurrency 20 give supply 2 and
            // vault 23. If the amount is 7 the supply is clamped to 0, while the vault still adds
            // the full 7.
            LangUtils.InvokeEvent(onResponse, new Cmd_collectSupply.Response
            {
                supplyResultValue = Mathf.Max(0, Env.play.rules.gameState.PlayerData.SupplyCount - amount),
                vaultResultValue = tcInSupply + amount,
                lastTimeOfCollectSupply = Env.play.rules.gameState.PlayerData.LastTimeOfCollectSupply
            });

            SaveOfflineGame();
        }

        /// <summary>
        /// Marks every requested reward id as verified by copying the request's ids into a new
        /// list.
        /// </summary>
        public override void SendCmd_verifyVIPEventReward(Cmd_verifyVIPEventReward.Request.Parameters args, Action<Cmd_verifyVIPEventReward.Response> onResponse)
        {
            LangUtils.InvokeEvent(onResponse, new Cmd_verifyVIPEventReward.Response
            {
                verifiedRewardIds = args.rewardIds.ToList()
            });

            SaveOfflineGame();
        }

        /// <summary>
        /// Returns an empty result string after saving. No mail is sent.
        /// </summary>
        public override void SendCmd_sendDefenseBragMail(Cmd_sendDefenseBragMail.Request.Parameters args, Action<Cmd_sendDefenseBragMail.Response> onResponse)
        {
            SaveOfflineGame();
            LangUtils.InvokeEvent(onResponse, new Cmd_sendDefenseBragMail.Response
            {
                result = string.Empty,
            });
        }
        #endregion

        /// <summary>
        /// Pairs the sample opponent's stats with matching duel data. Both builders use
        /// OPPONENT_ID.
        /// </summary>
        private static Cmd_findOpponent.Response CreateFindOpponentResponse()
        {
            var response = new Cmd_findOpponent.Response
            {
                opponentStats = CreateOpponentStats(),
                duelData = CreateDuelData(),
            };

            return response;
        }

        /// <summary>
        /// Returns a response with no opponent or duel data filled in.
        /// </summary>
        private static Cmd_findOpponent.Response CreateEmptyFindOpponentResponse()
        {
            var response = new Cmd_findOpponent.Response();
            return response;
        }

        /// <summary>
        /// The level and victory points are fixed. The weapon list holds the id of the first
        /// PlayerWeaponRef, so First() throws an InvalidOperationException if the reference data
        /// has none.
        /// </summary>
        private static OpponentStats CreateOpponentStats()
        {
            var opponent = new OpponentStats
            {
                id = OPPONENT_ID,
                name = OPPONENT_NAME,
                level = 1,
                victoryPoints = 42,
                baseData = CreateOpponentBaseData(),
                weapons = new List<string> { Env.play.reference.GetAll<PlayerWeaponRef>().First().id },
                weaponUpgrades = new List<string>(),
            };

            return opponent;
        }

        /// <summary>
        /// Uses the first BaseRoomSetRef as the opponent's rooms. The self and opponent results are
        /// built by the same code, so both sides get equal reward values.
        /// </summary>
        private static DuelData CreateDuelData()
        {
            var duelData = new DuelData
            {
                opponentId = OPPONENT_ID,
                opponentRoomSetId = Env.play.reference.GetAll<BaseRoomSetRef>().First().id,
                resultSelf = CreateDuelResultDataSelf(),
                resultOpponent = CreateDuelResultDataOpponent()
            };

            return duelData;
        }

        /// <summary>
        /// Uses the first BaseUnitSetRef with no upgrades. Like the other First() lookups, it
        /// throws if that reference type is empty.
        /// </summary>
        private static OpponentBase CreateOpponentBaseData()
        {
            var baseData = new OpponentBase
            {
                UnitSetId = Env.play.reference.GetAll<BaseUnitSetRef>().First().id,
                Upgrades = new List<string>(),
            };

            return baseData;
        }

        /// <summary>
        /// Delegates to the opponent builder, giving a separate instance with identical values.
        /// </summary>
        private static DuelResultData CreateDuelResultDataSelf()
        {
            return CreateDuelResultDataOpponent();
        }

        /// <summary>
        /// Fills in only the two win rewards for the vault and the supply. Every other field keeps
        /// its default.
        /// </summary>
        private static DuelResultData CreateDuelResultDataOpponent()
        {
            var result = new DuelResultData()
            {
                tcVaultRewardWin = 42,
                tcSupplyRewardWin = 18,
            };

            return result;
        }

        /// <summary>
        /// Returns the win or lose reward id of the active mission, looked up by ActiveMissionID in
        /// the reference data.
        /// </summary>
        private static string CreateOfflineMissionReward(bool win)
        {
            var missionId = Env.play.rules.gameState.ActiveMissionID;
            var missionRef = Env.play.reference.Get<MissionRef>(missionId);
            return win ? missionRef.reward_id_win : missionRef.reward_id_lose;
        }

        /// <summary>
        /// Queues onDelayExpired to run after the given number of seconds through an
        /// ActionDelayRealtimeSec step. Every one-second reply in this class goes through here or
        /// through an equivalent inline sequence.
        /// </summary>
        static void SimulateDelay(float delay, Action onDelayExpired)
        {
            new ActionSequence(
                new ActionDelayRealtimeSec(delay),
                new ActionCall(onDelayExpired))
                    .Start();
        }

        #region Action simulation
        /// <summary>
        /// Holds active locks. Update prunes the expired ones.
        /// </summary>
        private List<LockData> _locks = new List<LockData>();
        /// <summary>
        /// Walks the list backwards so RemoveAt does not shift the entries that are still to be
        /// checked. An empty list does nothing.
        /// </summary>
        public override void Update()
        {
            for (int i = _locks.Count - 1; i >= 0; i--)
            {
                if (_locks[i].IsExpired())
                {
                    // Logs each removed lock through LockData.ToString, showing its id and
                    // duration.
                    Debug.Log(string.Format("Unlocking {0}...", _locks[i]));
                    _locks.RemoveAt(i);
                }
            }
        }
        #endregion
    }
}
