// Stand-in for UnityEngine.Application (Unity engine): data paths (CK3_PERSISTENT_DATA_PATH; StreamingAssets: CK3_STREAMING_ASSETS_PATH), levels, quit.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		internal static int s_loadedLevel = -1;
		internal static string s_loadedLevelName = "";

		public static int targetFrameRate = 30;

		public static string persistentDataPath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("CK3_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(p))
				{
					p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ContractKiller3");
				}
				Directory.CreateDirectory(p);
				return p;
			}
		}

		public static string temporaryCachePath
		{
			get
			{
				string p = persistentDataPath + "/cache";
				Directory.CreateDirectory(p);
				return p;
			}
		}

		public static string streamingAssetsPath
		{
			get { return (Environment.GetEnvironmentVariable("CK3_STREAMING_ASSETS_PATH") ?? AppContext.BaseDirectory.TrimEnd('/', '\\') + "/StreamingAssets").TrimEnd('/', '\\'); }
		}

		public static int loadedLevel
		{
			get { return s_loadedLevel; }
		}

		public static string loadedLevelName
		{
			get { return s_loadedLevelName; }
		}

		public static void LoadLevel(int index)
		{
			PlayerLoop.RequestLevel(index);
		}

		public static void LoadLevel(string name)
		{
			PlayerLoop.RequestLevel(PlayerLoop.LevelIndex(name));
		}

		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
		}

		public static void Quit()
		{
			PlayerPrefs.Save();
			PlayerLoop.QuitRequested = true;
		}
	}
}
