/*
 * Authenticates with up to two attempts, two real-time seconds apart. Each pass builds an action
 * sequence: run one AuthenticationAttempt and count it. On success it reports and finishes;
 * otherwise it waits, then retries or reports failure once the count reaches the limit. Attempt
 * calls itself to build a fresh sequence for each retry.
 */
using System;
using Services;
using UnityEngine;

namespace Services
{
    internal class Authentication : GameAction
    {
		public class Logger : LoggerSingleton<Logger>
		{
			public Logger()
			{
                SetLoggerName("GlobalLogger.Authentication");
			}
		}

		private const int MAX_AUTHENTICATION_ATTEMPTS = 2;
        private const int AUTHENTICATION_RETRY_WAIT_SEC = 2;
        
        private Action onAuthenticationSuccess;
        private Action onAuthenticationFailed;
        
        /// <summary>
        /// Only the attempt's success callback sets this, and nothing clears it, so later passes
        /// see it once any attempt succeeds.
        /// </summary>
        private bool authenticated = false;
        private int attemptsCount = 0;
        
        public Authentication(Action onAuthenticationSuccess, Action onAuthenticationFailed, Action onTimeout)
        {
            this.onAuthenticationSuccess = onAuthenticationSuccess;
            this.onAuthenticationFailed = onAuthenticationFailed;
        }

        public override void Start()
        {
            Attempt();
        }
        
        private GameAction operationSequence;
        private void Attempt()
        {
            // The attempt gets no failure callback; a failed attempt shows only as authenticated
            // staying false.
            operationSequence = new ActionSequence(
                new AuthenticationAttempt(
                    () =>
                    {
                        authenticated = true;
                    },
                        null
                ),
                new ActionCall(() =>
                    {
                        // The count goes up after the attempt finishes, so the first pass leaves 1
                        // and the second leaves 2.
                        attemptsCount++;
                    }
                ),
                new ActionConditional(() => {
                    return authenticated;
                }
                , new ActionCall(() =>
                   {
                        LangUtils.InvokeEvent(onAuthenticationSuccess);
                        Finish ();
                   })
                , new ActionSequence(
                       new ActionDelayRealtimeSec(AUTHENTICATION_RETRY_WAIT_SEC),
                       new ActionCall(() =>
                          {
                                // This check runs after the wait, so a second failure reports
                                // onAuthenticationFailed about two seconds after that attempt
                                // ends.
                                if(attemptsCount == MAX_AUTHENTICATION_ATTEMPTS)
                                {
                                        LangUtils.InvokeEvent(onAuthenticationFailed);
                                        Finish ();
                                }
                                else
                                {
                                        Attempt ();
                                }
                          }
                       )
                   )
                )
            );
            
            operationSequence.Start();
        }
        
        public override void Terminate()
        {
            base.Terminate();
            // The in-flight sequence is terminated only while this authentication is still in the
            // Started state.
            if(actionState == ActionState.Started)
            {
                operationSequence.Terminate();
            }
        }

        protected override void Release()
        {
            base.Release();
        }
    }
}
