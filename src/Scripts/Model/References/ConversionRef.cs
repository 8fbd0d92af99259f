using System.Collections.Generic;

namespace Zenmetor.ContractKiller3.Model
{
	// A piecewise-linear price curve from one currency (or time, in seconds) to another.
	public class ConversionRef : EntityRef
	{
		// Same ordinals as CountableItem.Type: the rules cast one to the other.
		public enum Type
		{
			sc,
			hc,
			medkit,
			knife,
			frag_grenade,
			emp_grenade,
			tc,
			one_energy_recharger,
			full_energy_recharger,
			law_rocket,
			sticky_grenade,
			time
		}

		public class Point
		{
			public int value;
			public int result;
		}

		public Type from_type;
		public Type to_type;
		public List<Point> points = new List<Point>();
	}
}
