/*
 * Compares a unit count with UnitsCount using Operator. By default the count covers every unit in
 * the owning room, and subclasses supply other counts.
 */
using UnityEngine;

namespace SS
{
	public class Condition_UnitsCount : Condition
	{
		public enum OperatorType
		{
			Less,
			Equal,
			NotEqual,
			Greater,
		};
		
		public OperatorType Operator;
		public int UnitsCount;

		public override bool Succeeded()
		{
			return Check(GetUnitsCount());
		}
		
		protected virtual int GetUnitsCount() 
		{
			return Room.UnitController.Units.Count;
		}
		
		private bool Check(int unitsCountToCheck)
		{
			switch(Operator) {
				case OperatorType.Less:     return unitsCountToCheck < UnitsCount;
				case OperatorType.Equal:    return unitsCountToCheck == UnitsCount;
				case OperatorType.NotEqual: return unitsCountToCheck != UnitsCount;
				case OperatorType.Greater:  return unitsCountToCheck > UnitsCount;
			}
			// Reached only for an Operator outside the enum's four values, which then falls back
			// to equality.
			return unitsCountToCheck == UnitsCount;
		}
	}
}
