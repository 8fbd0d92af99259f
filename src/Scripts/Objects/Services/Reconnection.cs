/*
 * Retries authentication after a disconnect, up to three attempts, with a three-second real-time
 * pause after each failed one. It then reports success or failure and finishes. Each Attempt
 * builds and starts a fresh action sequence, which calls Attempt again from its last step while
 * attempts remain.
 */
using Zenmetor.ContractKiller3;
using System;

namespace Services
{
	internal class Reconnection : GameAction
	{
		const int MAX_AUTHENTICATION_ATTEMPTS = 3;
		const int AUTHENTICATION_RETRY_WAIT_SEC = 3;

        private System.Action onReconnectionSuccess;
        private System.Action onReconnectionFailed;

        private bool authenticated;
        /// <summary>
        /// Counts completed attempts and is compared for equality with MAX_AUTHENTICATION_ATTEMPTS.
        /// Counts 1 and 2 retry, and 3 stops.
        /// </summary>
        private int attemptsCount;
        
        public Reconnection(
            System.Action onReconnectionSuccess, 
            System.Action onReconnectionFailed, 
            System.Action onTimeout)
		{
            this.onReconnectionSuccess = onReconnectionSuccess;
            this.onReconnectionFailed = onReconnectionFailed;
		}
        
		public override void Start()
		{
            Attempt();
        }

        void Attempt()
        {
            // The AuthenticationAttempt callback only ever sets authenticated to true, and nothing
            // resets it, so the conditional below sees whether any attempt so far succeeded.
            new ActionSequence(
                new AuthenticationAttempt(
                    () => this.authenticated = true),
                new ActionCall(() => ++attemptsCount),
                new ActionConditional(
                    () => this.authenticated,
                    new ActionCall(() => 
                    {
                        LangUtils.InvokeEvent(this.onReconnectionSuccess); 
                        Finish();
                    }),
                    new ActionSequence(
                        new ActionDelayRealtimeSec(AUTHENTICATION_RETRY_WAIT_SEC),
                        new ActionCall(() =>
                        {
                            // The pause also follows the third failed attempt, so failure is
                            // reported after three waits of three seconds each.
                            if (attemptsCount == MAX_AUTHENTICATION_ATTEMPTS)
                            {
                                LangUtils.InvokeEvent(this.onReconnectionFailed);
                                Finish();
                            }
                            else
                            {
                                Attempt();
                            }
                        })
                    )
                )
            ).Start();
		}
		
		protected override void Release()
		{
            base.Release();
        }

        public class Logger : LoggerSingleton<Logger>
        {
            public Logger()
                : base()
            {
                SetLoggerName("GlobalLogger.Disconnection");
            }
        }
    }
}
