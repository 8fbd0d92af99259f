/*
 * Runs all direct child Actions in hierarchy order. Children are gathered and initialised in Init
 * and released in Release, and Perform calls each child in turn, so later children see the effects
 * of earlier ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenmetor.ContractKiller3.Model;

namespace SS
{
	public class Action_List : Action
	{
		private List<Action> _actions;
		
		public override void Init()
		{
			base.Init();
			_actions = GetChildrenOfType<Action>(transform);
			foreach(Element element in _actions) {
				element.Init();
			}
		}
		
		public override void Release()
		{
			foreach(Element element in _actions) {
				element.Release();
			}
			_actions = null;
			base.Release();
		}
		
		public override void Perform()
		{
			foreach(Action action in _actions) {
				action.Perform();
			}
		}
	}
}
