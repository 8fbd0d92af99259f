// Stand-in for NGUI's UILabel (Tasharen NGUI): a widget that keeps its text and outline.
using UnityEngine;

public class UILabel : UIWidget
{
	string mText = "";

	public Vector2 effectDistance = Vector2.one;
	public Color effectColor = Color.black;

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}
}
