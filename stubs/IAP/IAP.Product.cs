// Stand-in for IAP.Product (store/billing plug-in): a validated product; no price is known here.
public static partial class IAP
{
	public class Product
	{
		public string productIdentifier;
		public decimal price;
	}
}
