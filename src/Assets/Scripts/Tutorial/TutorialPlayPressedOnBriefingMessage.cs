namespace Zenmetor.ContractKiller3
{
	// Play was pressed on the briefing of a mission that the tutorial starts itself.
	public class TutorialPlayPressedOnBriefingMessage : Message
	{
		public void Send()
		{
			SendAll((m) => (m as ISubscriber).OnTutorialPlayPressedOnBriefing());
		}

		public interface ISubscriber : Message.ISubscriber
		{
			void OnTutorialPlayPressedOnBriefing();
		}
	}
}
