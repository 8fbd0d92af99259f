// Stand-in for NGUI's UILabel (Tasharen NGUI): a widget that keeps its text.
public class UILabel : UIWidget
{
	string mText = "";

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}
}
