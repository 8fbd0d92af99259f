// Stand-in for UnityEngine.Screen (Unity engine): a phone screen in landscape; values kept.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
		public static float dpi = 320f;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}
}
