// The China Android build's global state flags and text helpers.
public class CustomAndroidUtils
{
	public static bool isGameLoaded;
	public static bool networkSignInErrorPopupShowing;
	public static bool inMainMenu;
	public static bool isMysteryBoxActive;

	private static CustomAndroidUtils _instance;

	public static CustomAndroidUtils Instance
	{
		get
		{
			if (_instance == null)
				_instance = new CustomAndroidUtils();
			return _instance;
		}
	}

	public string AddAndroidBuildTag(string text)
	{
		return string.IsNullOrEmpty(Env.ids.cgsBuildTag) ? text : text + "\n(" + Env.ids.cgsBuildTag + ")";
	}

	public string AddAndroidCredits(string text)
	{
		return text;
	}

	public void PanelBuyButtonFix()
	{
	}
}
