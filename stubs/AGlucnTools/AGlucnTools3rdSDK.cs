// Stand-in for AGlucnTools3rdSDK (vendor's Android Java bridge tools): third-party billing, answered like AGlucnTools.IAP (not paid).
public static class AGlucnTools3rdSDK
{
	public static void BuyProduct(string productId)
	{
		AGlucnTools.IAP.BuyProduct(productId);
	}
}
