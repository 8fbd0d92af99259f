// Stand-in for UnityEngine.Time (Unity engine): advanced once per frame by the frame loop; timeScale honoured.
namespace UnityEngine
{
	public static class Time
	{
		static float s_timeScale = 1f;

		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }

		public static float timeScale
		{
			get { return s_timeScale; }
			set { s_timeScale = value < 0f ? 0f : value; }
		}

		internal static void Advance(float dt)
		{
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			realtimeSinceStartup += dt;
			deltaTime = dt * s_timeScale;
			time += deltaTime;
			frameCount++;
		}

		internal static void Reset()
		{
			s_timeScale = 1f;
			deltaTime = 0f;
			time = 0f;
			unscaledDeltaTime = 0f;
			unscaledTime = 0f;
			realtimeSinceStartup = 0f;
			frameCount = 0;
		}
	}
}
