// Stand-in for NGUI's UIWidget (Tasharen NGUI): keeps color, alpha, size and depth; centre pivot; nothing is drawn.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	public Color color = Color.white;
	public int width = 100;
	public int height = 100;
	public int depth;

	public override float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}

	public Vector2 localSize
	{
		get { return new Vector2(width, height); }
	}

	// Left, top, right and bottom side centres, in relativeTo's space (world space when null).
	public Vector3[] GetSides(Transform relativeTo)
	{
		float hx = width * 0.5f;
		float hy = height * 0.5f;
		Vector3[] sides = new Vector3[]
		{
			new Vector3(-hx, 0f, 0f),
			new Vector3(0f, hy, 0f),
			new Vector3(hx, 0f, 0f),
			new Vector3(0f, -hy, 0f),
		};
		for (int i = 0; i < 4; i++)
		{
			sides[i] = transform.TransformPoint(sides[i]);
			if (relativeTo != null)
			{
				sides[i] = relativeTo.InverseTransformPoint(sides[i]);
			}
		}
		return sides;
	}
}
