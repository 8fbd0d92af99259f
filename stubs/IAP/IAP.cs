// Stand-in for IAP (store/billing plug-in): validates the product ids it is given (their prices are the channel's table, IAPConfigs); it never takes a payment.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class IAP
{
	public static event Action<bool> onProductsValidated;

	public static List<Product> validatedProducts = new List<Product>();

	public static void ValidateProducts(string[] productIds)
	{
		List<Product> products = new List<Product>();
		foreach (string id in productIds)
		{
			Product p = new Product();
			p.productIdentifier = id;
			products.Add(p);
		}
		validatedProducts = products;
		if (onProductsValidated != null)
		{
			onProductsValidated(true);
		}
	}

	public static void StartProcessing()
	{
	}

	public static void StopProcessing()
	{
	}

	public static void FinalizeTransaction(string productId)
	{
		Debug.Log("[IAP] FinalizeTransaction " + productId + ": no such transaction");
	}
}
