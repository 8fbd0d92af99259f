/*
 * Base for conditions that combine their direct child conditions. Children are gathered and
 * initialised in Init and released in Release. ConditionResults evaluates every child on each
 * call, with no short-circuit.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SS
{
	public abstract class Condition_List : Condition
	{
		private List<Condition> _conditions;
		
		public override void Init()
		{
			base.Init();
			_conditions = GetChildrenOfType<Condition>(transform);
			foreach(Element element in _conditions) {
				element.Init();
			}
		}
		
		public override void Release()
		{
			foreach(Element element in _conditions) {
				element.Release();
			}
			_conditions = null;
			base.Release();
		}
		
		protected List<bool> ConditionResults()
		{
			return _conditions.ConvertAll(condition => condition.Succeeded());
		}
	}
}
