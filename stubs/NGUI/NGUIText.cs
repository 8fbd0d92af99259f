// Stand-in for NGUI's NGUIText (Tasharen NGUI): the colour parsing only.
using UnityEngine;

public static class NGUIText
{
	// "RRGGBB" or "RRGGBBAA" hex at offset.
	public static Color ParseColor(string text, int offset = 0)
	{
		float r = System.Convert.ToInt32(text.Substring(offset, 2), 16) / 255f;
		float g = System.Convert.ToInt32(text.Substring(offset + 2, 2), 16) / 255f;
		float b = System.Convert.ToInt32(text.Substring(offset + 4, 2), 16) / 255f;
		float a = text.Length >= offset + 8 ? System.Convert.ToInt32(text.Substring(offset + 6, 2), 16) / 255f : 1f;
		return new Color(r, g, b, a);
	}
}
