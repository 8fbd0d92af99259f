using System;
using Zenmetor.ContractKiller3;
using UnityEngine;

namespace Services
{
	public class NetworkWatchdog: Service
	{
		private int _maxRetryCount = 2;

		private int _attemptsCount;

		private NetworkErrorDialog _activeDialog;


		public void ErrorDispatch(NetworkErrorDesc description)
		{
			ErrorDispatch(description, null);
		}

		public void ErrorDispatch(NetworkErrorDesc description, Action specialAction)
		{
			if (_activeDialog != null) return;

			// Обработка retry самим клиентом
			if (description.dialogType == ErrorDialogType.Retry || description.dialogType == ErrorDialogType.Undefined)
			{
				// Много ретраев - предлагаем рестарт
				if (_attemptsCount > _maxRetryCount - 1)
				{
					description.dialogType = ErrorDialogType.Restart;
				}
			}

			Action action = GetErrorResponceAction(description.dialogType, description.printoutUI);
			if (specialAction != null)
			{
				action = () =>
				{
					_activeDialog = null;
					
				};
				action += specialAction;
			}


			string printout=description.printoutUI;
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
			if (count > 0)
			{
				_maxRetryCount = count;
			}
		}

		#endregion

		private Action GetErrorResponceAction(ErrorDialogType errorType, string printout)
		{
			Action action0 = () =>
			{
				_activeDialog = null;

				Env.netflow.Retry();
				_attemptsCount++;
			};

			Action action1 = () =>
			{
				_activeDialog = null;

				Env.Restart();
			};

			Action action2 = () =>
			{
				_activeDialog = null;

				Env.netflow.Close();
			};

			Action action3 = () =>
			{
				_activeDialog = null;

				Application.OpenURL(ForcedUpdate.GetUpdateURL());
			};
			Action action = action1;
			switch (errorType)
			{
				case ErrorDialogType.Retry:
				{
					action = action0;
					break;
				}
				case ErrorDialogType.Restart:
				{
					action = action1;
					break;
				}
				case ErrorDialogType.RetryOrClose:
				{
					action = action0;
					break;
				}
				case ErrorDialogType.Close:
				{
					action = action2;
					break;
				}
				case ErrorDialogType.Update:
				{
					action = action3;
					break;
				}
			}
			return action;
		}
	}
}
