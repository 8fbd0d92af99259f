// Stand-in for IAPConfigs (store/billing plug-in's channel configuration): the channel's product table, the products it serves with their prices (those of the shipped reference's IAPRef); none is hidden.
using System;
using System.Collections.Generic;

public static class IAPConfigs
{
	static readonly Dictionary<string, string> Prices = new Dictionary<string, string>
	{
		{ "com.ck3.hc100", "6" },
		{ "com.ck3.hc550", "30" },
		{ "com.ck3.sc5000", "6" },
		{ "com.ck3.starter", "12" },
	};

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
		return Prices[productId];
	}

	public static string GetNewPackPrice(string itemId)
	{
		return string.Empty;
	}
}
