// Stand-in for UnityEngine.GUILayout (Unity engine): immediate-mode GUI, nothing is drawn and nothing is clicked.
namespace UnityEngine
{
	public static class GUILayout
	{
		public static void Label(string text)
		{
		}

		public static bool Button(string text)
		{
			return false;
		}
	}
}
