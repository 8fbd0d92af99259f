/*
 * Mail service over the Gluon client. It fetches pages of mail, marks messages read and deletes
 * them. UnreadMailCount is refreshed from the server's inbox status on startup, on each incoming
 * message and after each Gluon mark-as-read. Two fields gate fetching: while a fetch is running or
 * any mark-as-read request is pending, GetMail returns without calling either callback. Gluon
 * calls wait in an ActionSequence until Env.gluon reports a connection. Incoming Attack and
 * Defense messages are decoded from JSON, and their win result goes to the play rules.
 */
using System;
using System.Collections.Generic;
using Zenmetor.ContractKiller3.Common.Server;
using zenmetor.Gluon; // for receiving notifications from Gluon
using zenmetor.Gluon.Debug;
using Zenmetor.ContractKiller3.Game.Server;


namespace Services
{
	public class Mail : Service
	{
		/// <summary>
		/// Page size sent with every Gluon GetMail request.
		/// </summary>
		const int MESSAGES_COUNT = 20;
		bool _receiveMailInProgress;
		
		long _unreadMailCount;

		/// <summary>
		/// Number of mark-as-read requests sent but not yet answered. Any value above zero blocks
		/// GetMail.
		/// </summary>
		int _markedAsReadMailsInQueue;

		public event Action OnUnreadMailCountChanged;

		public long UnreadMailCount
		{
			get { return _unreadMailCount; }

			private set
			{
				// OnUnreadMailCountChanged fires only on a real change. For example, setting 3
				// when the count is already 3 raises nothing.
				bool changed = (value != _unreadMailCount);
				_unreadMailCount = value;
				
				if(changed)
					LangUtils.InvokeEvent(OnUnreadMailCountChanged);
			}
		}

		public bool IsReadyToGetMail()
		{
			return _markedAsReadMailsInQueue == 0 && !_receiveMailInProgress;
		}

		public void GetMail(Action<GetMailResponse> onMailReceived, Action onMailReceiveFailed, int page, bool unreadMessagesOnly)
		{
			GetMail(onMailReceived, onMailReceiveFailed, page, unreadMessagesOnly, new List<string>());
		}

		public void GetMail(Action<GetMailResponse> onMailReceived, Action onMailReceiveFailed, int page, bool unreadMessagesOnly, List<string> tags)
		{
			// A busy service drops the request silently: neither callback runs.
			if (!IsReadyToGetMail())
				return;

			ReceiveMail(onMailReceived, onMailReceiveFailed, page, unreadMessagesOnly, tags);
		}

		public void MarkMailAsReadCGS(string id, Action OnComplete)
		{
			MarkMailAsReadCGS(new List<string> { id }, OnComplete);
		}

		public void MarkMailAsReadCGS(List<string> ids, Action OnComplete)
		{
			// A null or empty list completes at once. No request is sent and the counter does not
			// change.
			if (ids == null || ids.Count == 0)
			{
				if (OnComplete != null) OnComplete();

				return;
			}

			_markedAsReadMailsInQueue++;

			// Goes through Env.cgs rather than Gluon, and does not refresh the unread count. The
			// counter drops only when the response callback runs.
			Env.cgs.SendCmd_markMailMessagesAsRead(
				new Cmd_markMailMessagesAsRead.Request.Parameters() 
				{ 	idContainer = new Cmd_markMailMessagesAsRead.MailIdsContainer(){ids = ids}
				},
				(Cmd_markMailMessagesAsRead.Response s) => 
				{
					_markedAsReadMailsInQueue--;

					if (OnComplete != null) OnComplete();
				}
			);
		}

		public void MarkAsReadZenmetorOn(string id, Action onComplete) // mark mail as read 
		{
			// Success and failure both decrement the counter and re-query the unread count. Only
			// success runs onComplete.
			_markedAsReadMailsInQueue++;

			this.MarkMailAsRead(id,
				() =>
				{
					_markedAsReadMailsInQueue--;
					GetZenmetorOnInboxStatus(status => UnreadMailCount = status.unreadMailCount, null);

					LangUtils.InvokeEvent(onComplete);
				},
				
				() =>
				{
					_markedAsReadMailsInQueue--;
					GetZenmetorOnInboxStatus(status => UnreadMailCount = status.unreadMailCount, null);
				});
		}

		public void DeleteMailZenmetorOn(string id, Action onComplete)
		{
			// Waits for the Gluon connection, then deletes. On failure nothing happens and
			// onComplete never runs.
			new ActionSequence(
				new ActionTrigger(() => Env.gluon.IsConnectionEstablished()),
				
				new ActionCall(() =>
				{
					this.DeleteZenmetorOnMail(id,
						(DeleteMailResponse response) =>
						{
							LangUtils.InvokeEvent(onComplete);
						},
						() =>
						{
						});
				}))
				.Start();
		}

	

		/// <summary>
		/// Zeroes the pending mark-as-read count, which lets GetMail through even if those requests
		/// are still outstanding.
		/// </summary>
		public void Reset()
		{
			_markedAsReadMailsInQueue = 0;
		}

		#region private interface
		public override void StartUp()
		{
			// Cleared before subscribing so that a count left from an earlier run cannot block
			// fetching.
			_markedAsReadMailsInQueue = 0;
			
			base.StartUp();
			this.SubscribeToMailMessages();
			GetZenmetorOnInboxStatus(status => UnreadMailCount = status.unreadMailCount, null);
		}

		public override void ShutDown()
		{
			this.Unsubscribe();
			base.ShutDown();
		}

		/// <summary>
		/// Each notification triggers an inbox-status query, so UnreadMailCount follows the server
		/// rather than being incremented locally.
		/// </summary>
		protected void OnMailMessage(MailMessageNotification mailMessageNotification)
		{
			MailMessage message = mailMessageNotification.message;
		
			GetZenmetorOnInboxStatus(status => UnreadMailCount = status.unreadMailCount, null);

			// Attack bodies carry the result in data.Win, and Defense bodies carry it in hadWin.
			// Other subjects only refresh the count.
			if (message.subject == "Attack")
			{
				AttackBody ab = Zenmetor.JSON.JSONCodec.Decode<AttackBody>(message.body);
				Env.play.rules.RegisterPVPResult(ab.data.Win);
			} else
			if (message.subject == "Defense")
			{
				DefenseBody db = Zenmetor.JSON.JSONCodec.Decode<DefenseBody>(message.body);
				Env.play.rules.RegisterPVPResult(db.hadWin);
			}
		}

		#endregion

		#region network
		/// <summary>Begins receive mail procedure</summary>
		void ReceiveMail(Action<GetMailResponse> onMailReceived, Action onMailReceiveFailed, int page, bool unreadMessagesOnly, List<string> tags)
		{
			// Set before waiting for the connection, so GetMail calls made during the wait are
			// dropped.
			_receiveMailInProgress = true;

			new ActionSequence(
				new ActionTrigger(() => Env.gluon.IsConnectionEstablished()),
				
				new ActionCall(() =>
				{
					this.GetZenmetorOnMail(
						(GetMailResponse response) =>
						{
							// The flag is cleared only after onMailReceived returns, so a GetMail
							// call made inside that callback is still ignored. Unlike the failure
							// callback, onMailReceived has no null check.
							onMailReceived(response);
							_receiveMailInProgress = false;
						},
						() =>
						{
							if (onMailReceiveFailed != null) onMailReceiveFailed();
							_receiveMailInProgress = false;
						}, page, unreadMessagesOnly, tags);
				}))
				.Start();
		}

		/// <summary>
		/// The timeout comes from netflow for the ZenmetorOnMail operation, the same one the mail
		/// fetch uses.
		/// </summary>
		protected virtual void GetZenmetorOnInboxStatus(Action<GetInboxStatusResponse> onSucceed, Action onFail)
		{
			Gluon.Instance.GetInboxStatus((GetInboxStatusMessage msg) =>
				{
					if (!msg.failed)
						LangUtils.InvokeEvent(onSucceed, msg.response);
					else
						LangUtils.InvokeEvent(onFail);
				}, Env.netflow.GetOperationTimeout(OperationCode.ZenmetorOnMail));
		}

		protected virtual void GetZenmetorOnMail(Action<GetMailResponse> onSucceed, Action onFail, int page, bool unreadMessagesOnly, List<string> tags)
		{
			// Requests page number page with MESSAGES_COUNT items, optionally unread only and
			// filtered by tags.
			Gluon.Instance.GetMail(page, MESSAGES_COUNT, unreadMessagesOnly, tags, (GetMailMessage msg) =>
			                       {
				if (!msg.failed)
					LangUtils.InvokeEvent(onSucceed, msg.response);
				else
					LangUtils.InvokeEvent(onFail);
			}, Env.netflow.GetOperationTimeout(OperationCode.ZenmetorOnMail));
		}
		
		protected virtual void SubscribeToMailMessages()
		{
			Gluon.Instance.AddMailMessageCallback(OnMailMessage);
		}

		protected virtual void Unsubscribe()
		{
			Gluon.Instance.RemoveMailMessageCallback(OnMailMessage);
		}

		/// <summary>
		/// Unlike the inbox and fetch calls, delete and mark-as-read pass no timeout value.
		/// </summary>
		protected virtual void DeleteZenmetorOnMail(string id, Action<DeleteMailResponse> onSucceed, Action onFail)
		{
			Gluon.Instance.DeleteMail(id,(DeleteMailMessage msg) =>
				{
					if (!msg.failed)
						LangUtils.InvokeEvent(onSucceed, msg.response);
					else
						LangUtils.InvokeEvent(onFail);
				});

		}

		protected virtual void MarkZenmetorOnMailAsRead(string id, Action<MarkMailAsReadResponse> onSucceed, Action onFail)
		{
			Gluon.Instance.MarkMailAsRead(id,(MarkMailAsReadMessage msg) =>
			              {
				if (!msg.failed)
					LangUtils.InvokeEvent(onSucceed, msg.response);
				else
					LangUtils.InvokeEvent(onFail);
			});
		}


		/// <summary>
		/// Wraps MarkZenmetorOnMailAsRead in a connection wait and maps its typed success to a
		/// plain Action.
		/// </summary>
		private void MarkMailAsRead(string id, Action onComplete, Action onFail)
		{
			new ActionSequence(
				new ActionTrigger(() => Env.gluon.IsConnectionEstablished()),
				
				new ActionCall(() =>
				{
					this.MarkZenmetorOnMailAsRead(id,
						(MarkMailAsReadResponse response) =>
						{
							LangUtils.InvokeEvent(onComplete);
						},
				    	() =>
						{
							LangUtils.InvokeEvent(onFail);
						});
				}))
				.Start();
		}
		

		#endregion



		public class Logger : LoggerSingleton<Logger> { public Logger() { SetLoggerName("GlobalLogger.Mail"); } }
	}
}
