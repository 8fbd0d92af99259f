using Zenmetor.Localization;

// The texts of the China build's online dialogs (update demanded, no network, out of sync, chapter 4 closed).
public class GlucnTextOnline
{
	private static GlucnTextOnline _instance;

	public static GlucnTextOnline Instance
	{
		get
		{
			if (_instance == null)
				_instance = new GlucnTextOnline();
			return _instance;
		}
	}

	public string UpdateTitle { get { return Strings.GetParticularString("Dialog caption for update", "UPDATE"); } }
	public string UpdateMessage { get { return Strings.GetParticularString("Dialog message for update", "A NEW VERSION IS AVAILABLE. PLEASE UPDATE THE GAME."); } }
	public string NetworkErrorTitle { get { return Strings.GetParticularString("Dialog caption for network error", "NETWORK ERROR"); } }
	public string NetworkErrorMessage { get { return Strings.GetParticularString("Dialog message for network error", "NETWORK ERROR HAS OCCURRED. CHECK YOUR INTERNET CONNECTION AND TRY AGAIN"); } }
	public string SyncErrorTitle { get { return Strings.GetParticularString("Dialog caption for sync error", "SYNC ERROR"); } }
	public string SyncErrorMessage { get { return Strings.GetParticularString("Dialog message for sync error", "THE GAME IS NOT IN SYNC WITH THE SERVER. PLEASE RESTART."); } }
	public string OpenChapter4Message { get { return Strings.GetParticularString("Chapter 4 locked message", "COMING SOON"); } }
}
