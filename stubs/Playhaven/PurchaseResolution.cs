// Stand-in for PlayHaven.PurchaseResolution (PlayHaven ad SDK): how a purchase offered by an ad ended.
namespace PlayHaven
{
	public enum PurchaseResolution
	{
		Bought,
		Cancelled,
		Error
	}
}
