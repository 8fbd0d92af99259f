// An in-app purchase went through.
public class MessageIAPPurchaised : Message
{
	public void Send()
	{
		SendAll((m) => (m as ISubscriber).OnIAPPurchaised());
	}

	public interface ISubscriber : Message.ISubscriber
	{
		void OnIAPPurchaised();
	}
}
