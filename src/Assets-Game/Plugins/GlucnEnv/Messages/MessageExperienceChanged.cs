// The player's experience changed.
public class MessageExperienceChanged : Message
{
	public void Send(int exp)
	{
		SendAll((m) => (m as ISubscriber).OnExperienceChanged(exp));
	}

	public interface ISubscriber : Message.ISubscriber
	{
		void OnExperienceChanged(int exp);
	}
}
