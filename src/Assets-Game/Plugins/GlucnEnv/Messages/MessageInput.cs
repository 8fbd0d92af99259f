// A game input (button or gesture) pressed or released.
public class MessageInput : Message
{
	public enum Type
	{
		NotSet,
		Fire,
		Left,
		Right,
		UseStickyGrenade,
		ZoomingSwitch,
		Exit,
		Pause,
		UseMedkit
	}

	public void Send(Type inputType, bool pressed)
	{
		SendAll((m) => (m as ISubscriber).OnInput(inputType, pressed));
	}

	public interface ISubscriber : Message.ISubscriber
	{
		void OnInput(Type inputType, bool pressed);
	}
}
