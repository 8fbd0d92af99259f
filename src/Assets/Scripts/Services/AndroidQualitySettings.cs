namespace Zenmetor.ContractKiller3
{
	// Low-memory devices are the ones running at the lowest graphics quality level.
	public static class AndroidQualitySettings
	{
		public static bool IsLowMemory()
		{
			return Env.qualitySettings != null && Env.qualitySettings.Quality != null
				&& Env.qualitySettings.Quality.quality == GraphicsQuality.Quality.Low;
		}
	}
}
