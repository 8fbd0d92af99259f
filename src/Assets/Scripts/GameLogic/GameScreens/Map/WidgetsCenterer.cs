using UnityEngine;

namespace Zenmetor.ContractKiller3
{
	// Moves the active child widgets sideways so that together they are centred on this object.
	public class WidgetsCenterer : MonoBehaviour
	{
		public void Center()
		{
			float min = float.MaxValue;
			float max = float.MinValue;
			foreach (Transform child in transform)
			{
				UIWidget widget = child.GetComponent<UIWidget>();
				if (widget == null || !child.gameObject.activeSelf)
				{
					continue;
				}
				float half = widget.width * child.localScale.x * 0.5f;
				min = Mathf.Min(min, child.localPosition.x - half);
				max = Mathf.Max(max, child.localPosition.x + half);
			}
			if (min > max)
			{
				return;
			}
			float shift = -(min + max) * 0.5f;
			foreach (Transform child in transform)
			{
				if (child.GetComponent<UIWidget>() != null && child.gameObject.activeSelf)
				{
					child.localPosition += new Vector3(shift, 0f, 0f);
				}
			}
		}
	}
}
