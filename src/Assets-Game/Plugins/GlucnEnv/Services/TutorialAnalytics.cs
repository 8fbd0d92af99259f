using System.Collections.Generic;
using Services;

namespace Zenmetor.ContractKiller3
{
	// The tutorial funnel events; during gameplay on devices that avoid runtime analytics they wait in a queue.
	public class TutorialAnalytics
	{
		public enum Step
		{
			TUI1_PLAY,
			TUI2_PLAY,
			TUI3_PLAY,
			TUI_BASE_UPGRADE,
			TUI_BASE_UPGRADE_LVL,
			TUI_BASE_PURCHASE_LVL,
			T2_MOVE_FORWARD,
			T2_CHANGE_COVER,
			TCONT1_MEDKIT,
			TCONT1_MEDKIT_USED,
			TCONT2_TESLA,
			TCONT2_TESLA_USED,
			TCONT3_ZOOM,
			TCONT3_ZOOM_USED,
			TCONT4_STICKY,
			TCONT4_STICKY_USED,
			TCONT5_ROCKETEER,
			TCONT5_ROCKETEER_AVOIDED,
			TCONT5_ROCKETEER_HIT
		}

		private readonly GameAnalytics _analytics;
		private readonly Queue<Step> _queue = new Queue<Step>();

		public TutorialAnalytics(GameAnalytics analytics)
		{
			_analytics = analytics;
		}

		public void Process(Step step)
		{
			bool deferred = Env.flags.Has(EnvFlags.GameplayRunning) && Env.qualitySettings != null && Env.qualitySettings.Quality != null
				&& Env.qualitySettings.Quality.currentQuality.disableRuntimeAnalytics;
			if (deferred)
				_queue.Enqueue(step);
			else
				_analytics.Track("TUTORIAL", step);
		}

		public void TryProcessQueue()
		{
			while (_queue.Count > 0)
				_analytics.Track("TUTORIAL", _queue.Dequeue());
		}
	}
}
