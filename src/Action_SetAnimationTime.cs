/*
 * Freezes every legacy Animation under a chosen object at one point of its default clip.
 * Animations are collected at Init and cleared at Release, and Perform poses each of them at
 * NormalizedTime.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenmetor.ContractKiller3.Model;

namespace SS
{
    public class Action_SetAnimationTime : Action
    {
        public class Logger : LoggerSingleton<Logger>
        {
            public Logger()
            {
                SetLoggerName(""+typeof(Action_SetAnimationTime));
            }
        }
        
        public GameObject BaseObject;
        /// <summary>
        /// Fraction of the clip length: 0 is the start, 0.5 the middle and 1 the end.
        /// </summary>
        public float NormalizedTime;
        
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
                SetTime (anim, NormalizedTime);
            }
        }
        
        private void CollectAnimations()
        {
            _animations = new List<Animation>(BaseObject.GetComponentsInChildren<Animation>());
        }

        private void SetTime(Animation anim, float t)
        {
            anim.Play(anim.clip.name);
            anim[anim.clip.name].normalizedTime = t;
            anim.Sample();
            anim.Stop();
        }
    }
}
