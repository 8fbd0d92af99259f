// Stand-in for NGUI's UIPanel (Tasharen NGUI): keeps alpha, depth and clip region; draws nothing.
using UnityEngine;

public class UIPanel : UIRect
{
	float mAlpha = 1f;

	public int depth;
	public bool widgetsAreStatic;
	// Clip centre (x, y) and size (z, w); zero size means no clipping.
	public Vector4 baseClipRegion;
	internal Vector2 clipOffset;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public void Refresh()
	{
	}
}
