namespace Zenmetor.ContractKiller3
{
	// A message sent by a scripted sequence.
	public class MessageScript : Message
	{
		public enum Type
		{
		}

		public void Send(Type type)
		{
			SendAll((m) => (m as ISubscriber).OnScript(type));
		}

		public interface ISubscriber : Message.ISubscriber
		{
			void OnScript(Type type);
		}
	}
}
