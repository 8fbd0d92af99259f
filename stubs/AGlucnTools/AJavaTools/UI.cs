// Stand-in for AJavaTools.UI (vendor's Android Java bridge tools): native dialogs; the exit prompt is answered as the user confirming.
using UnityEngine;

namespace AJavaTools
{
	public static class UI
	{
		public static void ShowExitPrompt(string title, string message)
		{
			Application.Quit();
		}

		public static void StopIndeterminateProgress()
		{
		}
	}
}
