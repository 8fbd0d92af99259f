namespace Services
{
	// Reports the player's score to the platform's game service; the China Android build has no such
	// service signed in, so there is nothing to report to.
	public static class ScoreReporter
	{
		public static void ReportScore()
		{
		}
	}
}
