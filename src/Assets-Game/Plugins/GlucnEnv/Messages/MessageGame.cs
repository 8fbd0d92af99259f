// Steps of the end of a mission: result and level-up dialogs.
public class MessageGame : Message
{
	public enum Type
	{
		ResultDialogClosed,
		LevelUpDialogOpened,
		LevelUpDialogClosed,
		LevelFinished
	}

	public void Send(Type type)
	{
		SendAll((m) => (m as ISubscriber).OnGame(type));
	}

	public interface ISubscriber : Message.ISubscriber
	{
		void OnGame(Type type);
	}
}
