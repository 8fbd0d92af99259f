namespace zenmetor.Metrics
{
	public enum BlurLevel
	{
		NO_BLUR,
		FULL_BLUR
	}

	// Turns the blur behind modal dialogs on or off.
	public class MessageToggleBlur : Message
	{
		public void Send(BlurLevel level)
		{
			SendAll((m) => (m as ISubscriber).OnToggleBlur(level));
		}

		public interface ISubscriber : Message.ISubscriber
		{
			void OnToggleBlur(BlurLevel level);
		}
	}
}
