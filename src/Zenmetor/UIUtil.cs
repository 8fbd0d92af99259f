using UnityEngine;

namespace Zenmetor
{
	public static class UIUtil
	{
		// NGUI's inline colour tag, e.g. [ff8000].
		public static string ToNGUIString(Color color)
		{
			return string.Format("[{0:x2}{1:x2}{2:x2}]", ToByte(color.r), ToByte(color.g), ToByte(color.b));
		}

		public static float ScreenWidth()
		{
			return Screen.width;
		}

		private static int ToByte(float v)
		{
			return Mathf.RoundToInt(Mathf.Clamp01(v) * 255f);
		}
	}
}
