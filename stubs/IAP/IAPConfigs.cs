// Stand-in for IAPConfigs (store/billing plug-in's channel configuration): the channel's product table is not here, so no product is known, hidden or priced.
using System;
using System.Collections.Generic;

public static class IAPConfigs
{
	public static bool NeedHiddenSomeProducts()
	{
		return false;
	}

	public static List<string> GetHiddenProductID()
	{
		return new List<string>();
	}

	public static string GetConsumableProductID(Enum consumable)
	{
		return string.Empty;
	}

	public static string GetIAPPrice(string productId)
	{
		return string.Empty;
	}

	public static string GetNewPackPrice(string itemId)
	{
		return string.Empty;
	}
}
