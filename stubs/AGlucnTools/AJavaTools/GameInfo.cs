// Stand-in for AJavaTools.GameInfo (vendor's Android Java bridge tools): the app's version and its file folders (both Application.persistentDataPath here).
using UnityEngine;

namespace AJavaTools
{
	public static class GameInfo
	{
		public static string GetVersionName()
		{
			return "5.0.0";
		}

		public static string GetFilesPath()
		{
			return Application.persistentDataPath;
		}

		public static string GetExternalFilesPath()
		{
			return Application.persistentDataPath;
		}
	}
}
