/*
 * Shows at most one network error dialog at a time and picks the action its button runs. Retry and
 * undefined errors are turned into Restart after enough retries, counted by the retry action and
 * cleared by Reset. Each built-in action first clears _activeDialog so the next error can be
 * shown. ClearDialogs destroys the open dialog.
 */
using System;
using Zenmetor.ContractKiller3;
using UnityEngine;

namespace Services
{
	public class NetworkWatchdog: Service
	{
		/// <summary>
		/// Default limit, which SetMaxRetryCount can change to any positive value.
		/// </summary>
		private int _maxRetryCount = 2;

		private int _attemptsCount;

		private NetworkErrorDialog _activeDialog;


		public void ErrorDispatch(NetworkErrorDesc description)
		{
			ErrorDispatch(description, null);
		}

		public void ErrorDispatch(NetworkErrorDesc description, Action specialAction)
		{
			// While a dialog is open, further errors are dropped, not queued.
			if (_activeDialog != null) return;

			// Обработка retry самим клиентом
			if (description.dialogType == ErrorDialogType.Retry || description.dialogType == ErrorDialogType.Undefined)
			{
				// Много ретраев - предлагаем рестарт
				if (_attemptsCount > _maxRetryCount - 1)
				{
					// With the default limit of 2, errors after zero or one retries stay Retry,
					// and after two retries they become Restart.
					description.dialogType = ErrorDialogType.Restart;
				}
			}

			Action action = GetErrorResponseAction(description.dialogType, description.printoutUI);
			if (specialAction != null)
			{
				// A given specialAction replaces the chosen response with one that only clears the
				// dialog and then runs specialAction; delegates combined with += run in that
				// order.
				action = () =>
				{
					_activeDialog = null;
					
				};
				action += specialAction;
			}


			string printout=description.printoutUI;
			// The extra printout argument is passed only when printoutUI has text.
			if(string.IsNullOrEmpty(printout))
		    {
				_activeDialog = NetworkErrorDialog.Create(description.caption, description.message, description.dialogType, action);
			}
			else{
				_activeDialog = NetworkErrorDialog.Create(description.caption, description.message, description.dialogType, action,description.printoutUI);
			}
		}

		#region Helpers

		public void Reset()
		{
			_attemptsCount = 0;
		}

		public void ClearDialogs()
		{
			if (_activeDialog != null)
			{
				_activeDialog.Destroy();
				_activeDialog = null;
			}
		}

		public void SetMaxRetryCount(int count)
		{
			// Zero or negative counts are ignored.
			if (count > 0)
			{
				_maxRetryCount = count;
			}
		}

		#endregion

		private Action GetErrorResponseAction(ErrorDialogType errorType, string printout)
		{
			Action retryAction = () =>
			{
				_activeDialog = null;

				Env.netflow.Retry();
				// Counted after the retry is issued, which drives the switch to Restart in
				// ErrorDispatch.
				_attemptsCount++;
			};

			Action restartAction = () =>
			{
				_activeDialog = null;

				Env.Restart();
			};

			Action closeAction = () =>
			{
				_activeDialog = null;

				Env.netflow.Close();
			};

			Action updateAction = () =>
			{
				_activeDialog = null;

				Application.OpenURL(ForcedUpdate.GetUpdateURL());
			};
			// Types not listed, including Undefined, fall back to restart; RetryOrClose also maps
			// to retry.
			Action action = restartAction;
			switch (errorType)
			{
				case ErrorDialogType.Retry:
				{
					action = retryAction;
					break;
				}
				case ErrorDialogType.Restart:
				{
					action = restartAction;
					break;
				}
				case ErrorDialogType.RetryOrClose:
				{
					action = retryAction;
					break;
				}
				case ErrorDialogType.Close:
				{
					action = closeAction;
					break;
				}
				case ErrorDialogType.Update:
				{
					action = updateAction;
					break;
				}
			}
			return action;
		}
	}
}
