using System.Globalization;

namespace Zenmetor.ContractKiller3
{
	public class ObjectiveDestroyObject : Objective
	{
		public float ObjectsDestroyedPrice { get; private set; }

		// The mission's price target (objective_parameter) with thousands separators.
		public static string GetSeparatedPrice(string price)
		{
			long value;
			if (!long.TryParse(price, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
			{
				return price;
			}
			return value.ToString("n0");
		}
	}
}
