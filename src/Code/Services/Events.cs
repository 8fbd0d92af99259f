/*
 * Handles mail delivered through MessageMailReceived, but only while online and outside running
 * gameplay. Of the unread PVP event-finished mails, only the oldest is passed to Env.play and the
 * rest are marked read. The same is done for lost-duel mails, where the first one in delivery
 * order is taken. TryShowNewVIPEventPopup announces each VIP event id once per device through
 * PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Game.Server;
using zenmetor.Gluon;
using Zenmetor.JSON;
using UnityEngine;

namespace Services
{
	public class Events: Service, MessageMailReceived.ISubscriber
	{
		public override void StartUp()
		{
			base.StartUp();

			GameMessenger.Get<MessageMailReceived>().Subscribe(this);
		}

		public override void ShutDown()
		{
			base.ShutDown();

			GameMessenger.Get<MessageMailReceived>().Unsubscribe(this);
		}
		
		public void OnMailReceived(IEnumerable<MailMessage> messages)
		{
			if (!Env.Online) return;
			if (Env.flags.Has(EnvFlags.GameplayRunning)) return;
			
			// The list is built once, so both passes filter the same snapshot of the enumerable.
			List<MailMessage> eventMessages = new List<MailMessage>(messages);

			ProcessEventFinishedMessages(eventMessages);
			ProcessEventLostDuelMessages(eventMessages);
		}

		private void ProcessEventFinishedMessages(List<MailMessage> eventMessages)
		{
			// Subjects are matched exactly and read mail is ignored.
			List<MailMessage> eventFinishedMessages = eventMessages.FindAll(m => !m.isRead && m.subject == "PVPEventFinished");
			// Ascending by createDate, so index 0 is the oldest; mails dated 3 and 1 become 1, 3
			// and only the one dated 1 is shown.
			eventFinishedMessages.Sort((MailMessage x, MailMessage y) =>
			{
				if (x.createDate > y.createDate) return 1;
				if (x.createDate == y.createDate) return 0;
				return -1;
			});

			for (int i = 0; i < eventFinishedMessages.Count; ++i)
			{
				if (i == 0)
				{
					PVPEventFinishedBody recapBody = JSONCodec.Decode<PVPEventFinishedBody>(eventFinishedMessages[i].body);
					Env.play.PVPEventFinished(recapBody, eventFinishedMessages[i].id);
				}
				else
				{
					// The completion callback is empty, so the result of marking is not acted on.
					Env.mail.MarkAsReadZenmetorOn(eventFinishedMessages[i].id, ()=>{});
				}
			}
		}

		private void ProcessEventLostDuelMessages(List<MailMessage> eventMessages)
		{
			// This list is not sorted, so the first match in delivery order is the one shown.
			List<MailMessage> eventLostDuelMessages = eventMessages.FindAll(m => !m.isRead && m.subject == "PVPEventLostDuelBody");
			for (int i = 0; i < eventLostDuelMessages.Count; ++i)
			{
				if (i == 0)
				{
					PVPEventLostDuelBody recapBody = JSONCodec.Decode<PVPEventLostDuelBody>(eventLostDuelMessages[i].body);
					Env.play.PVPEventLostDuel(recapBody, eventLostDuelMessages[i].id);
				}
				else
				{
					Env.mail.MarkAsReadZenmetorOn(eventLostDuelMessages[i].id, ()=>{});
				}
			}
		}

		public void TryShowNewVIPEventPopup()
		{
			if (!ScreensManager.Exists()) return;
			// Nothing is shown while the campaign screen is reorganizing; a later call can still
			// announce the event.
			if( ScreensManager.Instance.GetCurrentScreen() is PVECampaignScreen && (ScreensManager.Instance.GetCurrentScreen() as PVECampaignScreen).IsReorganizing ) return;

			Zenmetor.ContractKiller3.Model.VIPEventRef currentVIPEvent = Env.play.rules.RefreshAndGetCurrentVIPEvent();
			// The id is stored before the dialog is created, so each VIP event id is announced
			// only once per device.
			if (currentVIPEvent != null && currentVIPEvent.id != PlayerPrefs.GetString("last_vip_event_announced"))
			{
				PlayerPrefs.SetString("last_vip_event_announced", currentVIPEvent.id);
				VIPEventStartedDialog.Create(currentVIPEvent);
			}
		}
	}
}
