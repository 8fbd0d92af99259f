/*
 * Queues commands bound for the game server and sends them one at a time, in the order they were
 * added. Callers use the SendCmd_ methods. Each one builds a command, attaches the response
 * callback and passes it to AddCmdToQueue, which drops duplicates of unique commands and stamps
 * the rest with server time. Each Update starts the earliest command still PendingForStart, but
 * only when no queued command is awaiting a response and the shared Env.netflow is idle. It then
 * updates the commands that are in flight and trims the queue to 1000 entries.
 */
namespace Services
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Zenmetor.ContractKiller3.Game.Server;

	using UnityEngine;

	public class CGS : Service
	{
		/// <summary>
		/// Source of request ids. It is incremented after each assignment, so the first command
		/// sent gets 0, the next gets 1, and so on.
		/// </summary>
		private Int32 globalMsgIndex;
		/// <summary>
		/// Commands stay in this list in insertion order after they are sent and after a response
		/// arrives. They leave only through RemoveFromQueue, Restart or the 1000-entry trim in
		/// Update.
		/// </summary>
		private readonly List<Cmd> cmdQueue = new List<Cmd>();

		// About duplicates 
		// Check if new cmd is really unique. Keeping only one of duplicated cmds (in cmdQueue) if marked with IUniqueCommand
		// Note: If supporting more more than one command of the same type with same uniqueness qualifier, creating a class specialized for that.
		private Boolean HasDuplicates(IUniqueCommand cmd)
		{
			// A match needs the same runtime type and an equal UniquenessDomain; object.Equals
			// treats two null domains as equal. For a command that is not time-critical, a queued
			// match counts whatever its state. For a time-critical command, only a match still
			// PendingForStart counts. Example: a queued match already SentAndWaitingForResponse
			// blocks a newcomer that is not time-critical, but not a time-critical one.
			return cmdQueue.OfType<IUniqueCommand>()
				.Any(other => other.GetType() == cmd.GetType()
				&& object.Equals(other.UniquenessDomain, cmd.UniquenessDomain)
				&& (cmd.IsTimeCritical == false
				|| ((other as Cmd).state == CmdState.PendingForStart)));
		}

		// cmdQueue is very special - first-in first-out (FIFO).
		// When new cmd is added to the queue, it is going to be generated only when all previously added to queue.
		private void AddCmdToQueue(Cmd cmd)
		{
			// Avoiding adding duplicated time-critical commands
			if (cmd is IUniqueCommand && HasDuplicates(cmd as IUniqueCommand))
			{
				// The rejected command is neither queued nor sent, so the callback subscribed to
				// it in the SendCmd_ method never runs.
				return;
			}

			// Only accepted commands are stamped, and with server time rather than the device
			// clock.
			cmd.queuedTime = Env.serverTime.UtcNow;
			cmdQueue.Add(cmd);
		}

		// Updates pending commands
		public override void Update()
		{
			base.Update();

			// Checking if last command ready to start
			Cmd lastCmd = cmdQueue.FirstOrDefault(delegate(Cmd cmd)
			{
				// The search runs from the front, so this is the oldest pending command, which
				// keeps sending in FIFO order.
				return cmd.state == CmdState.PendingForStart;
			});

			// Checking there is no active commands 
			bool isNoActiveCmds = !cmdQueue.Exists(delegate(Cmd cmd)
			{
				// While any command is waiting for a response, no new one is started, so requests
				// from this queue go out one after another.
				return cmd.state == CmdState.SentAndWaitingForResponse;
			});

			if (lastCmd != null && isNoActiveCmds)
			{                
                // Requesting usage of internet
                if (Env.netflow.HasOngoingOperation() == false)
                {
					// The id is assigned when the command is sent, not when it is queued, so ids
					// follow the order of actual sending. If netflow is busy, the command stays
					// pending and is tried again on a later Update.
					lastCmd.GetRequest().id = globalMsgIndex++;
                    Env.netflow.ExecuteOperation(new ServerRequest(lastCmd));
                }
            }

			// Updating all commands 
			foreach (Cmd cgsCmd in cmdQueue.ToArray())
			{
				// The loop walks a copy made by ToArray, so changes to cmdQueue during a command's
				// Update do not break the enumeration. Only commands awaiting a response are
				// updated; pending and finished ones are left alone.
				if (cgsCmd.state == CmdState.SentAndWaitingForResponse)
				{
					cgsCmd.Update();
				}
			}

			if (cmdQueue.Count > 1000)
			{
				// Entries are removed from the front, which means the oldest ones go regardless of
				// their state. With 1005 entries, the first 5 are dropped and 1000 remain.
				cmdQueue.RemoveRange(0, cmdQueue.Count - 1000);
			}
		}

		/// <summary>
		/// Terminates every queued command that has not received a response, then empties the
		/// queue; globalMsgIndex keeps its value.
		/// </summary>
		public void Restart()
		{
			foreach (Cmd cgsCmd in cmdQueue)
			{
				if (cgsCmd.state != CmdState.ReceivedResponse)
				{
					cgsCmd.Terminate();
				}
			}

			cmdQueue.Clear();
		}

		/// <summary>
		/// Looks only at commands not yet sent. A command awaiting a response does not make this
		/// return true.
		/// </summary>
		public Boolean HasPendingMessages()
		{
			return cmdQueue.Exists(delegate(Cmd cmd)
			{
				return cmd.state == CmdState.PendingForStart;
			});
		}

		public void RemoveFromQueue(Cmd cgsCmd)
		{
			cmdQueue.Remove(cgsCmd);
		}

		/// <summary>
		/// Returns the live list, not a copy, so changes made by the caller affect what Update
		/// sends and updates.
		/// </summary>
		public List<Cmd> GetQueue()
		{
			return cmdQueue;
		}

		/// <summary>
		/// Unlike HasPendingMessages, this also includes commands already sent and awaiting a
		/// response. Commands in any other state are excluded, and names come out in queue order.
		/// </summary>
		public List<String> GetPendingCommandNames()
		{
			List<Cmd> pendingCommands = cmdQueue.FindAll(cmd => cmd.state == CmdState.PendingForStart || cmd.state == CmdState.SentAndWaitingForResponse);

			return pendingCommands.ConvertAll(cmd => cmd.GetName());
		}
		#region API

		/// <summary>
		/// Each SendCmd_ method follows the same steps: build the command from its parameters,
		/// subscribe the callback to OnResponse, then queue it. The command is sent on a later
		/// Update, not during this call.
		/// </summary>
		public virtual void SendCmd_load(Cmd_load.Request.Parameters args, Action<Cmd_load.Response> onResponse)
		{
			var cmd = new Cmd_load(args);
			cmd.OnResponse += onResponse;
			AddCmdToQueue(cmd);
		}

		public virtual void SendCmd_startSession(Cmd_startSession.Request.Parameters args, Action<Cmd_startSession.Response> onResponse)
		{
			var cmd = new Cmd_startSession(args);
			cmd.OnResponse += onResponse;
			AddCmdToQueue(cmd);
		}

		public virtual void SendCmd_validateIAP(String productId, Cmd_validateIAP.Request.Parameters args, Action<Cmd_validateIAP.Response> onResponse)
		{
			// The product id goes to the command's constructor separately from the request
			// parameters.
			var cmd = new Cmd_validateIAP(args, productId);
			cmd.OnResponse += onResponse;
			AddCmdToQueue(cmd);
		}

		public virtual void SendCmd_cheat(Cmd_cheat.Request.Parameters args, Action<Cmd_cheat.Response> onResponse)
		{
			var cmd = new Cmd_cheat(args);
            cmd.OnResponse += onResponse;
			AddCmdToQueue(cmd);
		}

		public virtual void SendCmd_cheatChangeMaxOpponentsCount(Cmd_cheatChangeMaxOpponentsCount.Request.Parameters args, Action<Cmd_cheatChangeMaxOpponentsCount.Response> onResponse)
		{
			var cmd = new Cmd_cheatChangeMaxOpponentsCount(args);
			cmd.OnResponse += onResponse;
			AddCmdToQueue(cmd);
		}

		public virtual void SendCmd_cheatChangeBlockingTime(Cmd_cheatChangeBlockingTime.Request.Parameters args, Action<Cmd_cheatChangeBlockingTime.Response> onResponse)
		{
			var cmd = new Cmd_cheatChangeBlockingTime(args);
			cmd.OnResponse += onResponse;
			AddCmdToQueue(cmd);
		}

		public virtual void SendCmd_cheatFindOpponents(Cmd_cheatFindOpponents.Request.Parameters args, Action<Cmd_cheatFindOpponents.Response> onResponse)
		{
			var cmd = new Cmd_cheatFindOpponents(args);
			cmd.OnResponse += onResponse;
			AddCmdToQueue(cmd);
		}

		public virtual void SendCmd_startMission(Cmd_startMission.Request.Parameters args, Action<Cmd_startMission.Response> onResponse)
		{
			var cmd = new Cmd_startMission(args);
			cmd.OnResponse += onResponse;
			AddCmdToQueue(cmd);
		}

		public virtual void SendCmd_finishMission(Cmd_finishMission.Request.Parameters args, Action<Cmd_finishMission.Response> onResponse)
		{
			var cmd = new Cmd_finishMission(args);
			cmd.OnResponse += onResponse;
			AddCmdToQueue(cmd);
		}

		public virtual void SendCmd_findWGOpponent(Action onResponse)
		{
			// This command takes no parameters, and its callback receives no response object.
			var cmd = new Cmd_findWGOpponent();
			cmd.OnResponse += onResponse;
			AddCmdToQueue(cmd);
		}

		public virtual void SendCmd_findOpponent(Cmd_findOpponent.Request.Parameters args, Action<Cmd_findOpponent.Response> onResponse)
		{
			var cmd = new Cmd_findOpponent(args);
			cmd.OnResponse += onResponse;
			AddCmdToQueue(cmd);
		}

		public virtual void SendCmd_startDuel(Cmd_startDuel.Request.Parameters args, Action<Cmd_startDuel.Response> onResponse)
		{
			var cmd = new Cmd_startDuel(args);
			cmd.OnResponse += onResponse;
			AddCmdToQueue(cmd);
		}

		public virtual void SendCmd_finishDuel(Cmd_finishDuel.Request.Parameters args, Action<Cmd_finishDuel.Response> onResponse)
		{
			var cmd = new Cmd_finishDuel(args);
			cmd.OnResponse += onResponse;
			AddCmdToQueue(cmd);
		}

		public virtual void SendCmd_buyWeaponUpgrade(Cmd_buyWeaponUpgrade.Request.Parameters args, Action<Cmd_buyWeaponUpgrade.Response> onResponse)
		{
			var cmd = new Cmd_buyWeaponUpgrade(args);
			cmd.OnResponse += onResponse;
			AddCmdToQueue(cmd);
		}

		public virtual void SendCmd_buyBaseUpgrade(Cmd_buyBaseUpgrade.Request.Parameters args, Action<Cmd_buyBaseUpgrade.Response> onResponse)
		{
			var cmd = new Cmd_buyBaseUpgrade(args);
			cmd.OnResponse += onResponse;
			AddCmdToQueue(cmd);
		}

		public virtual void SendCmd_buyArmor(Cmd_buyArmor.Request.Parameters args, Action<Cmd_buyArmor.Response> onResponse)
		{
			var cmd = new Cmd_buyArmor(args);
			cmd.OnResponse += onResponse;
			AddCmdToQueue(cmd);
		}

		public virtual void SendCmd_buyWeapon(Cmd_buyWeapon.Request.Parameters args, Action<Cmd_buyWeapon.Response> onResponse)
		{
			var cmd = new Cmd_buyWeapon(args);
			cmd.OnResponse += onResponse;
			AddCmdToQueue(cmd);
		}

		public virtual void SendCmd_buyBaseUnitSet(Cmd_buyBaseUnitSet.Request.Parameters args, Action<Cmd_buyBaseUnitSet.Response> onResponse)
		{
			var cmd = new Cmd_buyBaseUnitSet(args);
			cmd.OnResponse += onResponse;
			AddCmdToQueue(cmd);
		}

		public virtual void SendCmd_buyCountable(Cmd_buyCountable.Request.Parameters args, Action<Cmd_buyCountable.Response> onResponse)
		{
			var cmd = new Cmd_buyCountable(args);
			cmd.OnResponse += onResponse;
			AddCmdToQueue(cmd);
		}

		public virtual void SendCmd_buyItemPack(Cmd_buyItemPack.Request.Parameters args, Action<Cmd_buyItemPack.Response> onResponse)
		{
			var cmd = new Cmd_buyItemPack(args);
			cmd.OnResponse += onResponse;
			AddCmdToQueue(cmd);
		}

		public virtual void SendCmd_equipItem(Cmd_equipItem.Request.Parameters args, Action<Cmd_equipItem.Response> onResponse)
		{
			var cmd = new Cmd_equipItem(args);
			cmd.OnResponse += onResponse;
			AddCmdToQueue(cmd);
		}

		public virtual void SendCmd_buyAndOpenMysteryBox(Cmd_buyAndOpenMysteryBox.Request.Parameters args, Action<Cmd_buyAndOpenMysteryBox.Response> onResponse)
		{
			var cmd = new Cmd_buyAndOpenMysteryBox(args);
			cmd.OnResponse += onResponse;
			AddCmdToQueue(cmd);
		}

		public virtual void SendCmd_unlockRepeatableMissionsSet(Cmd_unlockRepeatableMissionsSet.Request.Parameters args, Action<Cmd_unlockRepeatableMissionsSet.Response> onResponse)
		{
			var cmd = new Cmd_unlockRepeatableMissionsSet(args);
			cmd.OnResponse += onResponse;
			AddCmdToQueue(cmd);
		}

		public virtual void SendCmd_consumeEnergyItem(Cmd_consumeEnergyItem.Request.Parameters args, Action<Cmd_consumeEnergyItem.Response> onResponse)
		{
			var cmd = new Cmd_consumeEnergyItem(args);
			cmd.OnResponse += onResponse;
			AddCmdToQueue(cmd);
		}

		public virtual void SendCmd_setTutorialStep(Cmd_setTutorialStep.Request.Parameters args, Action<Cmd_setTutorialStep.Response> onResponse)
		{
			var cmd = new Cmd_setTutorialStep(args);
			cmd.OnResponse += onResponse;
			AddCmdToQueue(cmd);
		}

		public virtual void SendCmd_processAchievement(Cmd_processAchievement.Request.Parameters args, Action<Cmd_processAchievement.Response> onResponse)
		{
			var cmd = new Cmd_processAchievement(args);
			cmd.OnResponse += onResponse;
			AddCmdToQueue(cmd);
		}

		public virtual void SendCmd_resetAchievements(Cmd_resetAchievements.Request.Parameters args, Action<Cmd_resetAchievements.Response> onResponse)
		{
			var cmd = new Cmd_resetAchievements(args);
			cmd.OnResponse += onResponse;
			AddCmdToQueue(cmd);
		}

		public virtual void SendCmd_leaderboardsSync(Cmd_leaderboardsSync.Request.Parameters args, Action<Cmd_leaderboardsSync.Response> onResponse)
		{
			var cmd = new Cmd_leaderboardsSync(args);
			cmd.OnResponse += onResponse;
			AddCmdToQueue(cmd);
		}

		public virtual void SendCmd_setGameSettings(Cmd_setGameSettings.Request.Parameters args, Action<Cmd_setGameSettings.Response> onResponse)
		{
			var cmd = new Cmd_setGameSettings(args);
			cmd.OnResponse += onResponse;
			AddCmdToQueue(cmd);
		}

		public virtual void SendCmd_changeNickname(Cmd_changeNickname.Request.Parameters args, Action<Cmd_changeNickname.Response> onResponse)
		{
			var cmd = new Cmd_changeNickname(args);
			cmd.OnResponse += onResponse;
			AddCmdToQueue(cmd);
		}

		public virtual void SendCmd_checkPartnerCurrency(Cmd_checkPartnerCurrency.Request.Parameters args, Action<Cmd_checkPartnerCurrency.Response> onResponse, object domainOfUniqueness, Boolean isTimeCritical)
		{
			// This is the only API method here that sets a uniqueness domain and a time-critical
			// flag. HasDuplicates compares these when the command is an IUniqueCommand, so a
			// repeated call with an equal domain can be dropped without its callback ever running.
			var cmd = new Cmd_checkPartnerCurrency(args)
			{
				UniquenessDomain = domainOfUniqueness,
				IsTimeCritical = isTimeCritical,
			};
			cmd.OnResponse += onResponse;
			AddCmdToQueue(cmd);
		}

		public virtual void SendCmd_markMailMessagesAsRead(Cmd_markMailMessagesAsRead.Request.Parameters args, Action<Cmd_markMailMessagesAsRead.Response> onResponse)
		{
			var cmd = new Cmd_markMailMessagesAsRead(args);
			cmd.OnResponse += onResponse;
			AddCmdToQueue(cmd);
		}

		public virtual void SendCmd_ratedOrDeniedButtonPressed(Cmd_ratedOrDeniedButtonPressed.Request.Parameters args, Action<Cmd_ratedOrDeniedButtonPressed.Response> onResponse)
		{
			var cmd = new Cmd_ratedOrDeniedButtonPressed(args);
			cmd.OnResponse += onResponse;
			AddCmdToQueue(cmd);
		}

		public virtual void SendCmd_collectSupply(Cmd_collectSupply.Request.Parameters args, Action<Cmd_collectSupply.Response> onResponse)
		{
			var cmd = new Cmd_collectSupply(args);
			cmd.OnResponse += onResponse;
			AddCmdToQueue(cmd);
		}

		public virtual void SendCmd_verifyVIPEventReward(Cmd_verifyVIPEventReward.Request.Parameters args, Action<Cmd_verifyVIPEventReward.Response> onResponse)
		{
			var cmd = new Cmd_verifyVIPEventReward(args);
			cmd.OnResponse += onResponse;
			AddCmdToQueue(cmd);
		}

		/// <summary>
		/// As with every method in this region, the call is virtual, so a subclass can replace how
		/// this command is created or queued.
		/// </summary>
		public virtual void SendCmd_sendDefenseBragMail(Cmd_sendDefenseBragMail.Request.Parameters args, Action<Cmd_sendDefenseBragMail.Response> onResponse)
		{
			var cmd = new Cmd_sendDefenseBragMail(args);
			cmd.OnResponse += onResponse;
			AddCmdToQueue(cmd);
		}
		#endregion
	}
}
