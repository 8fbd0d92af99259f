namespace Zenmetor.ContractKiller3
{
	// An interim step that follows the screens the player opens and is done once the campaign map is open and has finished reorganizing.
	public abstract class TutorialStep_WaitForMapComplete : TutorialStep
	{
		private readonly bool _openMap;
		private bool _mapComplete;

		protected TutorialStep_WaitForMapComplete(bool openMap)
		{
			_openMap = openMap;
		}

		protected override void OnStart()
		{
			_mapComplete = false;
			BaseScreen.OnScreenOpened += OnScreenOpened;
			if (ScreensManager.Instance == null)
				return;
			BaseScreen screen = ScreensManager.Instance.GetCurrentScreen();
			if (_openMap && !(screen is PVECampaignScreen))
				ScreensManager.Instance.SwitchTo<PVECampaignScreen>();
			else if (screen != null)
				UpdateScreen(screen);
		}

		protected override void OnFinish()
		{
			BaseScreen.OnScreenOpened -= OnScreenOpened;
		}

		protected override void OnUpdate()
		{
			if (!_mapComplete && ScreensManager.Instance != null)
			{
				PVECampaignScreen map = ScreensManager.Instance.GetCurrentScreen() as PVECampaignScreen;
				_mapComplete = map != null && !map.IsReorganizing;
			}
		}

		protected override bool IsComplete()
		{
			return _mapComplete;
		}

		protected virtual void UpdateScreen(BaseScreen screen)
		{
		}

		private void OnScreenOpened(BaseScreen screen)
		{
			UpdateScreen(screen);
		}
	}
}
