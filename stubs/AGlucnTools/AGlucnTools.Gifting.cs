// Stand-in for AGlucnTools.Gifting (vendor's Android Java bridge tools): the carrier's gift page, which needs a network: nothing is shown.
using UnityEngine;

public static partial class AGlucnTools
{
	public static class Gifting
	{
		public static void GiftRequest()
		{
			Debug.Log("[AGlucnTools.Gifting] gift request: no network");
		}
	}
}
