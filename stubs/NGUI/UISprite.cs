// Stand-in for NGUI's UISprite (Tasharen NGUI): a widget that keeps its sprite name.
public class UISprite : UIWidget
{
	public string spriteName;
}
