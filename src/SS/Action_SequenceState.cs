/*
 * Activates or deactivates the GameObject of the target sequence, depending on state; if no
 * sequence is set, it does nothing.
 */
using System;
using UnityEngine;
using Zenmetor.ContractKiller3.Model;

namespace SS
{
    public class Action_SequenceState : Action
    {
        public enum State
        {
            Enabled,
            Disabled
        }

        public Sequence sequence;
        public State state;

        public override void Perform()
        {
            switch (this.state)
            {
                case State.Enabled:
                    if (this.sequence != null)
                    {
                        // SetActive switches the whole object, so the sequence's components and
                        // children are disabled or enabled along with it.
                        this.sequence.gameObject.SetActive (true);
                    }
                    break;
                
                case State.Disabled:
                    if (this.sequence != null)
                    {
                        this.sequence.gameObject.SetActive (false);
                    }
                    break;
            }
        }
    }
}
