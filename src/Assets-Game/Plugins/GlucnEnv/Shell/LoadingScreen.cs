using Zenmetor.ContractKiller3;

// The boot loading screen: shown while Env boots, follows LoadingProgressMessage.
public static class LoadingScreen
{
	public enum Order
	{
		CollectingPacks = 5,
		Bundles = 6
	}

	private class Subscriber : LoadingProgressMessage.ISubscriber
	{
		public void OnLoadingProgress(ProgressData data)
		{
			ProgressData_Message message = data as ProgressData_Message;
			ProgressData_Pack pack = data as ProgressData_Pack;
			step = data.order;
			if (message != null)
				text = message.text;
			if (pack != null)
				progress = pack.progress;
			if (visible)
				LoadingLogger.Info(string.Format("LoadingScreen step {0}: {1} {2}", step, text, pack != null ? pack.packId + " " + progress : string.Empty));
		}
	}

	private static Subscriber _subscriber;

	public static bool visible { get; private set; }
	public static string text { get; private set; }
	public static int step { get; private set; }
	public static float progress { get; private set; }

	public static void ShowBootLoading()
	{
		ShowBootLoading("LOADING");
	}

	public static void ShowBootLoading(string message)
	{
		Show(message);
	}

	public static void ShowDefaultLoading()
	{
		Show("LOADING");
	}

	public static void HideImmediately()
	{
		visible = false;
	}

	private static void Show(string message)
	{
		if (_subscriber == null)
		{
			_subscriber = new Subscriber();
			GameMessenger.Get<LoadingProgressMessage>().Subscribe(_subscriber);
		}
		visible = true;
		text = message;
		step = 0;
		progress = 0f;
		LoadingLogger.Info("LoadingScreen shown: " + message);
	}
}
