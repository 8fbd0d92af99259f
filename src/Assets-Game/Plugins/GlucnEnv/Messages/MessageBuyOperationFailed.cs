// A purchase could not be made.
public class MessageBuyOperationFailed : Message
{
	public void Send()
	{
		SendAll((m) => (m as ISubscriber).OnBuyOperationFailed());
	}

	public interface ISubscriber : Message.ISubscriber
	{
		void OnBuyOperationFailed();
	}
}
