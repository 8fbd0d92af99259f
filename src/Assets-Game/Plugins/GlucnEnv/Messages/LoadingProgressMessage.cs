// Boot progress: a step number with a text, or the progress of the asset bundle pack being loaded.
public class LoadingProgressMessage : Message
{
	public void Send(ProgressData data)
	{
		SendAll((m) => (m as ISubscriber).OnLoadingProgress(data));
	}

	public interface ISubscriber : Message.ISubscriber
	{
		void OnLoadingProgress(ProgressData data);
	}
}
