/*
 * Runs an Action after a delay by creating its own GameObject, which counts down each frame,
 * performs the action and then destroys itself.
 */
using System;
using UnityEngine;
using Zenmetor.ContractKiller3.Model;

namespace SS
{
	public class DelayedActionExecutor : MonoBehaviour
	{
		private const string OBJECT_NAME = "DelayedActionExecutor";
		
		private Action _action;
		private float _timeLeft;
		
		public static void Execute(Action action, float delay, Transform parentTransform)
		{
			var gameObject = new GameObject(OBJECT_NAME);
			DelayedActionExecutor delayedActionExecutor = gameObject.AddComponent<DelayedActionExecutor>();
			delayedActionExecutor._action = action;
			delayedActionExecutor._timeLeft = delay;
			if(parentTransform != null) {
				// Parenting ties the timer to that transform, so destroying the parent also
				// destroys a pending timer before it fires.
				delayedActionExecutor.transform.parent = parentTransform;
			}
		}
		
		void Update()
		{
			_timeLeft -= Time.deltaTime;
			// Fires once the remainder drops below zero; because deltaTime is scaled, a timeScale
			// of zero holds it.
			if(_timeLeft < 0) {
				_action.Perform();
				Destroy(gameObject);
			}
		}

		void OnDestroy()
		{
			_action = null;
		}
	}
}
