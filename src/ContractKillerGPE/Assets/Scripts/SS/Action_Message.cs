/*
 * Sends a script message of the chosen Type through the game messenger.
 */
using System;
using UnityEngine;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Model;

namespace SS
{
    public class Action_Message : Action
    {
        public MessageScript.Type Type;

        public override void Perform()
        {
            GameMessenger.Get<MessageScript>().Send(Type);
        }
    }
}
