// The aiming sensitivity setting changed.
public class MessageSensitivityChanged : Message
{
	public void Send(int level)
	{
		SendAll((m) => (m as ISubscriber).OnSensitivityChanged(level));
	}

	public interface ISubscriber : Message.ISubscriber
	{
		void OnSensitivityChanged(int level);
	}
}
