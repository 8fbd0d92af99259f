/*
 * Mail subclass that answers from an in-memory list instead of Gluon. Inbox status and mail pages
 * arrive after a 0.5 second realtime delay. Mark-as-read sets isRead on matching messages at once,
 * and subscribing only toggles a flag. The list starts with six generated Attack and Defense
 * messages whose read state is random. TestReceiveMessage appends a random defense result and the
 * opposite attack result, then pushes the attack through OnMailMessage. The base class then
 * refreshes the unread count and records the PVP result. Delete is not overridden, so it still
 * goes through Gluon.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using zenmetor.Gluon;
using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.ContractKiller3.Model;

using Simulation;




namespace Services
{
	public class MailOffline : Mail
	{
		private bool _subscribed; 
		/// <summary>
		/// Built when the instance is constructed, and every message reads Env.serverTime.UtcNow,
		/// so that must be available. Ids take their numbers from the static counter. On the first
		/// instance in a fresh run, the ids range from email_id_Pasha_1 to email_id_Kasha_6.
		/// </summary>
		private List<MailMessage> Messages = new List<MailMessage>
			{
				CreateDefenseTestMessage("Pasha"	,  true	, true	, +2	, +100	, +10	),
				CreateDefenseTestMessage("Masha"	,  true	, false	, +1	, +125	, +15	),
				CreateDefenseTestMessage("Sasha"	,  false, true	, -2	, -200	, -20	),
				CreateDefenseTestMessage("Kasha"	,  false, false	, -1	, -200	, -20	),

				CreateAttackTestMessage ("Pasha"	,  true	, 100	, 10	, +100	, +2	),
				CreateAttackTestMessage ("Kasha"	,  false, 0		, 1		, -100	, -2	  ),
			};

		protected override void GetZenmetorOnInboxStatus(Action<GetInboxStatusResponse> onSucceed, Action onFail)
		{
			SimulateDelay(0.5f,
				() =>{
					// Counts are taken from the list at the moment the delay expires, so messages
					// added during the wait are included.
					GetInboxStatusResponse response = new GetInboxStatusResponse 
					{
						status = zenmetor.Gluon.GluonResponseStatus.SUCCESS,
						totalMailCount = Messages.Count,
						unreadMailCount = UnreadMessages.Count
					};
					
					LangUtils.InvokeEvent(onSucceed, response);
				});
		}

		protected override void GetZenmetorOnMail(Action<GetMailResponse> onSucceed, Action onFail, int page, bool unreadMsgOnly, List<string> tags)
		{
			SimulateDelay(0.5f, 
				() =>{
					// Ignores unreadMsgOnly and tags, echoes page and always reports 3 total
					// pages. messages is the live list itself, so later additions show up in a
					// response already delivered.
					GetMailResponse response = new GetMailResponse
					{
						status = zenmetor.Gluon.GluonResponseStatus.SUCCESS,
						page = page, 
						size = Messages.Count, 
						totalSize = Messages.Count,
						totalPages = 3,
						messages = Messages,
					};
					
					LangUtils.InvokeEvent(onSucceed, response);
				});
		}	

		protected override void MarkZenmetorOnMailAsRead(string id, Action<MarkMailAsReadResponse> onSucceed, Action onFail)
		{
			// Marks every message with that id. An unknown id marks nothing but still reports
			// success, with no delay.
			Messages.FindAll(m => m.id == id).ForEach(m => m.isRead = true);
			LangUtils.InvokeEvent(onSucceed, new MarkMailAsReadResponse());
		}

		protected override void SubscribeToMailMessages()
		{
			_subscribed = true;
		}

		protected override void Unsubscribe()
		{
			_subscribed = false;
		}
		#region test functions

		public static void TestReceiveMessage()
		{
			// Env.mail must be a MailOffline. Otherwise mail is null and the Add below fails.
			MailOffline mail = Env.mail as MailOffline;
			
			bool winAttack = GetRandomBool();
			bool victoryByRevenge = false;
			// Range with int arguments excludes the upper bound, so each reward falls between 100
			// and 200.
			int rewardFromVault = UnityEngine.Random.Range(100, 201);
			int rewardFromSupply = UnityEngine.Random.Range(100, 201);

			int vaultReward = 0;
			int supplyReward = 0;

			// Rewards are filled only when the defense was lost, so a won defense reports nothing
			// stolen.
			if (!winAttack)
			{
				victoryByRevenge = GetRandomBool();
				vaultReward  = rewardFromVault;
				supplyReward = rewardFromSupply;
			}
			// Victory points come from the reference keys vp_win or vp_lose, chosen by the result.
			int vp = RefUtils.GetInt(Env.play.reference, winAttack ? "vp_win" : "vp_lose");
			MailMessage msg = CreateDefenseTestMessage("trololosha", winAttack, victoryByRevenge, vp, vaultReward, supplyReward);
			
			mail.Messages.Add(msg);
			
			// The attack result is the opposite of the defense result. For example, a lost defense
			// becomes a won attack with the same vault and supply amounts and 10 experience.
			winAttack = !winAttack;
			vp = RefUtils.GetInt(Env.play.reference, winAttack ? "vp_win" : "vp_lose");
			vaultReward = winAttack ? rewardFromVault : 0;
			supplyReward = winAttack ? rewardFromSupply : 0;
			var exp = winAttack ? 10 : 1;
			msg = CreateAttackTestMessage("trololosha", winAttack, vaultReward, supplyReward, exp, vp);
			
			mail.Messages.Add(msg);
			// Only the attack message is announced. The defense one is just appended and appears
			// on the next fetch.
			mail.OnMailMessage(
				new MailMessageNotification()
				{
					message = msg
				});
			}
			#endregion

			#region service implementation
			#region message CREATION
			static bool GetRandomBool()
			{
				// Range(0, 2) returns 0 or 1, so this is true half the time.
				return UnityEngine.Random.Range(0, 2) > 0;
			}

			/// <summary>
			/// Shared by every creator method and every instance, so ids stay distinct across test
			/// messages.
			/// </summary>
			static int _messageNumber = 0;
			
			static MailMessage CreateAttackTestMessage(string nickname, bool win, int rewardFromVault, int rewardFromSupply, int exp, int vp)
			{
				_messageNumber++;
				return new MailMessage()
					{
						id = "email_id_" + nickname + "_" + _messageNumber,
									fromPlayerInfo = new PlayerInfo("uid_" + nickname, nickname),
									toPlayerInfo = null,
									subject = "Attack",
									body = CreateTestAttackMessageBody(win, rewardFromVault, rewardFromSupply, exp, vp),
									isRead = GetRandomBool(),
									createDate = Env.serverTime.UtcNow
								};
							}
		
			static MailMessage CreateDefenseTestMessage(string nickname, bool win, bool attackedByRevenge, int vp, int rewardFromVault, int rewardFromSupply)
			{
				_messageNumber++;
				return new MailMessage()
					{
						id = "email_id_" + nickname + "_" + _messageNumber,
									fromPlayerInfo = new PlayerInfo("uid_" + nickname, nickname),
									toPlayerInfo = null,
									subject = "Defense",
									body = CreateTestDefenseMessageBody(win, attackedByRevenge, vp, rewardFromVault, rewardFromSupply),
									isRead = GetRandomBool(),
									createDate = Env.serverTime.UtcNow
								};
							}
		
			/// <summary>
			/// The id has no nickname, and the message always starts unread.
			/// </summary>
			static MailMessage CreatePVPEventFinishedTestMessage(long rank, string eventID)
			{
				_messageNumber++;
				return new MailMessage()
					{
						id = "email_id_" + _messageNumber,
									fromPlayerInfo = new PlayerInfo("uid_PVPEvent", "PVPEvent"),
									toPlayerInfo = null,
									subject = "PVPEventFinished",
									body = CreateTestPVPEventFinishedMessageBody(rank, eventID),
									isRead = false,
									createDate = Env.serverTime.UtcNow
								};
							}
		
			static string CreateTestAttackMessageBody(bool win, int rewardFromVault, int rewardFromSupply, int exp, int vp)
			{
				AttackBody body = new AttackBody()
					{
						data = new RewardData()
						{
							Win				= win,
									ThirdCurrencyVault		= rewardFromVault,
									ThirdCurrencySupply		= rewardFromSupply,
									Experience		= exp,
									VictoryPoints	= vp,
									}
									};
							
									return Zenmetor.JSON.JSONCodec.Encode(body, true);
								}
		
								static string CreateTestDefenseMessageBody(bool won, bool attackedByRevenge, int victoryPoints, int rewardFromVault, int rewardFromSupply)
								{
									DefenseBody defBody = new DefenseBody()
									{
										hadAttackedByRevenge = attackedByRevenge,
										hadWin = won,
										vp = victoryPoints,
										tcVaultStolen = rewardFromVault,
										tcSupplyStolen = rewardFromSupply
									};
									
									return Zenmetor.JSON.JSONCodec.Encode(defBody, true);
								}
								
								static string CreateTestPVPEventFinishedMessageBody(long rank, string eventID)
								{
									PVPEventFinishedBody eventBody = new PVPEventFinishedBody()
									{
										leaderboardRank = rank,
										leaderboard = eventID,
									};
									
									return Zenmetor.JSON.JSONCodec.Encode(eventBody, true);
								}
								#endregion
								
								#region mail library interaction
								/// <summary>
								/// Counts realtime seconds, so the delay is the same whatever the
								/// game's time scale.
								/// </summary>
								void SimulateDelay(float delay, Action onDelayExpired)
								{
									new ActionSequence(
										new ActionDelayRealtimeSec(delay),
										new ActionCall(onDelayExpired)
										).Start();
									}

									/// <summary>
									/// Built anew on each read, so it always reflects the current
									/// isRead flags.
									/// </summary>
									List<MailMessage> UnreadMessages
									{
										get
										{
											return Messages.FindAll( m => !m.isRead );
										}
									}

								#endregion

								#endregion
							}
						}
