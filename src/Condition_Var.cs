/*
 * Tests an environment variable written by Action_Var against a fixed string.
 */
using System;
using UnityEngine;

namespace SS
{
	public class Condition_Var : Condition
	{
		public enum OperatorType
		{
			Equal,
			NotEqual,
		}
		
		public string Name;
		public OperatorType Operator;
		public string Value;

		public override bool Succeeded()
		{
			// String == is an exact, case-sensitive match. For example, a stored "1" against Value
			// "1" gives true for Equal and false for NotEqual.
			bool conditionResult = Environment.GetVar(Name) == Value;
			bool result = false;
			switch(Operator) {
				case OperatorType.Equal:    result = conditionResult;  break;
				case OperatorType.NotEqual: result = !conditionResult; break;
			}
			return result;
		}
	}
}
