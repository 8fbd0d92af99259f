/*
 * Runs one authentication request through Env.gluon, using the timeout that netflow holds for
 * ZenmetorOnAuthenticate. It then invokes the success or failure callback according to the result
 * and finishes.
 */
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

		private Action onAuthenticationAttemptSuccess;
		private Action onAuthenticationAttemptFailed;

		/// <summary>
		/// The failure callback is optional and defaults to null.
		/// </summary>
		public AuthenticationAttempt(Action onAuthenticationAttemptSuccess, Action onAuthenticationAttemptFailed = null)
        {
			this.onAuthenticationAttemptSuccess = onAuthenticationAttemptSuccess;
			this.onAuthenticationAttemptFailed = onAuthenticationAttemptFailed;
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
			// Either way the action finishes after its callback, so a sequence holding it moves on
			// to its next step.
			if(!success)
			{
				LangUtils.InvokeEvent(onAuthenticationAttemptFailed);
				Finish ();
			}
			else
			{
				LangUtils.InvokeEvent(onAuthenticationAttemptSuccess);
				Finish ();
			}
		}

        protected override void Release()
        {
            base.Release();
        }
    }
}
