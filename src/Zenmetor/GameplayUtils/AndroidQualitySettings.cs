using System;

namespace Zenmetor.GameplayUtils
{
	// Tells whether the device is too short of memory for the optional effects.
	public static class AndroidQualitySettings
	{
		private const long LOW_MEMORY_BYTES = 1024L * 1024L * 1024L;

		public static bool IsLowMemory()
		{
			return GC.GetGCMemoryInfo().TotalAvailableMemoryBytes < LOW_MEMORY_BYTES;
		}
	}
}
