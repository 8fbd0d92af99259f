/*
 * Sets the environment variable Name to Value; Condition_Var reads these variables.
 */
using System;
using UnityEngine;
using Zenmetor.ContractKiller3.Model;

namespace SS
{
	public class Action_Var : Action
	{
		public string Name;
		public string Value;
		
		public override void Perform()
		{
			Environment.SetVar(Name, Value);
		}
	}
}
