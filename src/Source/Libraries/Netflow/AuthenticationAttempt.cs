using System;
using Services;
using UnityEngine;

namespace Services
{
    internal class AuthenticationAttempt : GameAction
    {
		public class Logger : LoggerSingleton<Logger>
		{
			public Logger()
			{
                SetLoggerName("GlobalLogger.AuthenticationAttempt");
			}
		}

		private Action onAuthenticaionAttemptSuccess;
		private Action onAuthenticaionAttemptFailed;

		public AuthenticationAttempt(Action onAuthenticaionAttemptSuccess, Action onAuthenticaionAttemptFailed = null)
        {
			this.onAuthenticaionAttemptSuccess = onAuthenticaionAttemptSuccess;
			this.onAuthenticaionAttemptFailed = onAuthenticaionAttemptFailed;
        }
	
        public override void Start()
        {
            base.Start();

			Env.gluon.AttemptAuthentication(
				new System.Action<bool>( Handle_AuthenticationResult ),
				Env.netflow.GetOperationTimeout( Services.OperationCode.ZenmetorOnAuthenticate )
			);
        }

		private void Handle_AuthenticationResult(bool success)
		{
			if(!success)
			{
				LangUtils.InvokeEvent(onAuthenticaionAttemptFailed);
				Finish ();
			}
			else
			{
				LangUtils.InvokeEvent(onAuthenticaionAttemptSuccess);
				Finish ();
			}
		}

        protected override void Release()
        {
            base.Release();
        }
    }
}
