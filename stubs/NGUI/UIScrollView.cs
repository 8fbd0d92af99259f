// Stand-in for NGUI's UIScrollView (Tasharen NGUI): moves its panel over the content's widgets the way NGUI does
// (content bounds against the panel's clip region); no dragging, so no momentum and no spring.
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
	}

	public Movement movement = Movement.Horizontal;
	public UIProgressBar horizontalScrollBar;

	UIPanel mPanel;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null)
			{
				mPanel = NGUITools.AddMissingComponent<UIPanel>(gameObject);
			}
			return mPanel;
		}
	}

	public Vector3 currentMomentum
	{
		get { return Vector3.zero; }
	}

	public bool shouldMoveHorizontally
	{
		get { return ShouldMove(0); }
	}

	public bool shouldMoveVertically
	{
		get { return ShouldMove(1); }
	}

	bool canMoveHorizontally
	{
		get { return movement != Movement.Vertical; }
	}

	bool canMoveVertically
	{
		get { return movement != Movement.Horizontal; }
	}

	public void ResetPosition()
	{
		SetDragAmount(0f, 0f);
	}

	public void UpdatePosition()
	{
		if (horizontalScrollBar != null)
		{
			SetDragAmount(horizontalScrollBar.value, 0f);
		}
	}

	public void DisableSpring()
	{
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null)
		{
			sp.enabled = false;
		}
	}

	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		panel.clipOffset -= new Vector2(relative.x, relative.y);
		UpdateScrollbars(false);
	}

	public bool RestrictWithinBounds(bool instant)
	{
		Vector2 min;
		Vector2 max;
		Vector4 clip;
		if (!GetBounds(out min, out max) || !GetClip(out clip))
		{
			return false;
		}
		Vector2 areaMin = new Vector2(clip.x - clip.z * 0.5f, clip.y - clip.w * 0.5f);
		Vector2 areaMax = new Vector2(clip.x + clip.z * 0.5f, clip.y + clip.w * 0.5f);
		float cx = Constrain(min.x, max.x, areaMin.x, areaMax.x);
		float cy = Constrain(min.y, max.y, areaMin.y, areaMax.y);
		if (cx * cx + cy * cy <= 0.1f)
		{
			return false;
		}
		MoveRelative(new Vector3(cx, cy, 0f));
		return true;
	}

	public void UpdateScrollbars(bool recalculateBounds)
	{
		Vector2 min;
		Vector2 max;
		Vector4 clip;
		if (horizontalScrollBar == null || !GetBounds(out min, out max) || !GetClip(out clip))
		{
			return;
		}
		float viewMin = clip.x - clip.z * 0.5f - min.x;
		float viewMax = max.x - (clip.x + clip.z * 0.5f);
		float padding = viewMin + viewMax;
		horizontalScrollBar.value = Mathf.Abs(padding) > 0.001f ? viewMin / padding : 1f;
	}

	// Puts the clip region at (x, y) of the content's scrollable range: (0, 0) is top-left.
	void SetDragAmount(float x, float y)
	{
		Vector2 min;
		Vector2 max;
		Vector4 clip;
		DisableSpring();
		if (!GetBounds(out min, out max) || !GetClip(out clip))
		{
			return;
		}
		float ox = Mathf.Lerp(min.x + clip.z * 0.5f, max.x - clip.z * 0.5f, x);
		float oy = Mathf.Lerp(max.y - clip.w * 0.5f, min.y + clip.w * 0.5f, y);
		MoveRelative(new Vector3(canMoveHorizontally ? clip.x - ox : 0f, canMoveVertically ? clip.y - oy : 0f, 0f));
	}

	bool ShouldMove(int axis)
	{
		Vector2 min;
		Vector2 max;
		Vector4 clip;
		if (!GetBounds(out min, out max) || !GetClip(out clip))
		{
			return false;
		}
		float content = axis == 0 ? max.x - min.x : max.y - min.y;
		return Mathf.RoundToInt(content - (axis == 0 ? clip.z : clip.w)) > 0;
	}

	// The offset that brings [min, max] inside [areaMin, areaMax] (or the area inside it, when larger).
	static float Constrain(float min, float max, float areaMin, float areaMax)
	{
		float diff = (max - min) - (areaMax - areaMin);
		if (diff > 0f)
		{
			areaMin -= diff;
			areaMax += diff;
		}
		float offset = 0f;
		if (min < areaMin)
		{
			offset += areaMin - min;
		}
		if (max > areaMax)
		{
			offset -= max - areaMax;
		}
		return offset;
	}

	// The panel's clip region in this object's space, or false when the panel does not clip.
	bool GetClip(out Vector4 clip)
	{
		clip = panel.baseClipRegion;
		clip.x += panel.clipOffset.x;
		clip.y += panel.clipOffset.y;
		return clip.z > 0f && clip.w > 0f;
	}

	// The bounds of the active widgets under this object, in this object's space.
	bool GetBounds(out Vector2 min, out Vector2 max)
	{
		min = new Vector2(float.MaxValue, float.MaxValue);
		max = new Vector2(float.MinValue, float.MinValue);
		UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
		foreach (UIWidget w in widgets)
		{
			for (int i = 0; i < 4; i++)
			{
				Vector3 corner = new Vector3((i & 1) == 0 ? -0.5f * w.width : 0.5f * w.width, i < 2 ? -0.5f * w.height : 0.5f * w.height, 0f);
				Vector3 p = transform.InverseTransformPoint(w.transform.TransformPoint(corner));
				min = Vector2.Min(min, new Vector2(p.x, p.y));
				max = Vector2.Max(max, new Vector2(p.x, p.y));
			}
		}
		return widgets.Length > 0;
	}
}
