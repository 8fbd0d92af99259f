/*
 * True only when every child condition succeeds, and true when there are no children.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SS
{
	public class Condition_And : Condition_List
	{
		public override bool Succeeded()
		{
			List<bool> conditionResults = ConditionResults();
			foreach(bool conditionResult in conditionResults) {
				if(!conditionResult) {
					return false;
				}
			}
			return true;
		}
	}
}
