/*
 * Plays every legacy Animation found on a chosen object when the action runs. Init collects the
 * components once, Perform starts each one's default clip, and Release empties the list, so Init
 * must come before Perform.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenmetor.ContractKiller3.Model;

namespace SS
{
    public class Action_Animate : Action
    {
        public class Logger : LoggerSingleton<Logger>
        {
            public Logger()
            {
                SetLoggerName(""+typeof(Action_Animate));
            }
        }
        
        public GameObject BaseObject;

        private List<Animation> _animations;

        public override void Init()
        {
            base.Init();
            CollectAnimations();
        }

        public override void Release()
        {
            _animations.Clear();
            base.Release();
        }

        public override void Perform()
        {
            foreach (Animation anim in _animations)
            {
                anim.Play();
            }
        }

        private void CollectAnimations()
        {
            // GetComponentsInChildren also checks BaseObject itself, and animations added after
            // Init are not picked up.
            _animations = new List<Animation>(BaseObject.GetComponentsInChildren<Animation>());
        }
    }
}
