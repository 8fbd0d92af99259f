/*
 * Writes the configured Text to the Unity console when performed; the nested Logger is a singleton
 * named after this class's full type name.
 */
using System;
using UnityEngine;
using Zenmetor.ContractKiller3.Model;

namespace SS
{
    public class Action_Log : Action
    {
        public class Logger : LoggerSingleton<Logger>
        {
            public Logger()
            {
                SetLoggerName(""+typeof(Action_Log));
            }
        }

        public string Text;

        public override void Perform()
        {
            Debug.Log(Text);
        }
    }
}
