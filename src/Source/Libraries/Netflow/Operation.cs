/*
 * Base for network operations: it tracks status flags, records when it started and can show one
 * modal status dialog while it runs. Retry clears the status and returns the action to Created, so
 * it can be started again.
 */
using System;
using Services;
using UnityEngine;

namespace Services
{
    public class Operation : GameAction
    {
        /// <summary>
        /// Each value is a distinct bit, so states can be combined.
        /// </summary>
        [Flags]
        public enum Status
        {
            EXECUTING = 1 << 0,
            SUCCEEDED = 1 << 1,
            SOLVING_PROBLEM = 1 << 2,
            FAILED = 1 << 3,
        }

        public Action OnSucceed;
        public FlagsWrapper<Status> status = new FlagsWrapper<Status>();
        protected IOperationStatus operationStatus;
        private DateTime timeStarted = default(DateTime);

        public Operation()
        { }

        public virtual void Retry()
        {
            status = new FlagsWrapper<Status>();
            actionState = ActionState.Created;
        }

        public virtual string GetPrintout()
        {
            return GetType().Name;
        }

        protected void EnterModalMode(string message = null)
        {
            // No dialog is shown while netflow defers exception handling or has an auto-resolver
            // exception.
            if (Env.netflow.status.Has(Netflow.Status.DefferExceptionHandling) || Env.netflow.status.Has(Netflow.Status.AutoResolverException))
            {
                return;
            }

            // One dialog per operation is created on first use, and later calls only set its text.
            if (operationStatus == null)
            {
                operationStatus = new OperationStatusDialog();
                operationStatus.Create();
            }

            operationStatus.text = message;
        }

        public virtual string GetDebugInfo()
        {
            return GetType().Name;
        }

        public virtual void Close()
        {
            LeaveModalMode();
        }

        protected void LeaveModalMode()
        {
            if (operationStatus != null)
            {
                operationStatus.Destroy(); 
                // Clearing the field lets a later EnterModalMode create a new dialog.
                operationStatus = null;
            }
        }

        public override void Start()
        {
            base.Start();
            timeStarted = System.DateTime.UtcNow;
        }

        public int GetTimeSinceStartMs()
        {
            // Example: 1.2346 s since Start gives 1235 ms.
            return Mathf.RoundToInt((float)(System.DateTime.UtcNow - timeStarted).TotalMilliseconds);
        }
    }
}
