/*
 * True when at least one child condition succeeds, and false when there are no children.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SS
{
	public class Condition_Or : Condition_List
	{
		public override bool Succeeded()
		{
			List<bool> conditionResults = ConditionResults();
			foreach(bool conditionResult in conditionResults) {
				if(conditionResult) {
					return true;
				}
			}
			return false;
		}
	}
}
