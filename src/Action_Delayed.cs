/*
 * Runs its first direct child Action after Delay seconds. Init and Release pass through to that
 * child, and Perform hands it to a timer object parented under the Environment.
 */
using System;
using UnityEngine;
using Zenmetor.ContractKiller3.Model;

namespace SS
{
	public class Action_Delayed : Action
	{
		public float Delay;
		
		private Action _childAction;
		
		public override void Init()
		{
			base.Init();
			_childAction = GetChildOfType<Action>(transform);
			_childAction.Init();
		}
		
		public override void Release()
		{
			_childAction.Release();
			_childAction = null;
			base.Release();
		}
		
		public override void Perform()
		{
			DelayedActionExecutor.Execute(_childAction, Delay, Environment.transform);
		}
	}
}
