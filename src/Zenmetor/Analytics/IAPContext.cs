using Zenmetor.ContractKiller3.Model;

namespace Analytics
{
	// Where an in-app purchase was started from, and for which IAP.
	public class IAPContext
	{
		public enum Origin
		{
			UNKNOWN,
			STORE
		}

		public IAPRef iap;
		public Origin origin;
		public int failCode;

		public override string ToString()
		{
			return (iap != null ? iap.id : "none") + "@" + origin;
		}
	}
}
