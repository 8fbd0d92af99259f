using System.Collections.Generic;
using UnityEngine;

namespace Zenmetor
{
	// Lays the active child widgets out in a row, Padding apart, centred on this object.
	public class WidgetsCenterer : MonoBehaviour
	{
		public float Padding;

		public void Center()
		{
			List<Transform> children = new List<Transform>();
			List<float> widths = new List<float>();
			float total = 0f;
			foreach (Transform child in transform)
			{
				if (!child.gameObject.activeSelf)
				{
					continue;
				}
				UIWidget widget = child.GetComponent<UIWidget>();
				float width = widget != null ? widget.width * child.localScale.x : 0f;
				children.Add(child);
				widths.Add(width);
				total += width;
			}
			if (children.Count == 0)
			{
				return;
			}
			total += Padding * (children.Count - 1);
			float x = -total / 2f;
			for (int i = 0; i < children.Count; i++)
			{
				Vector3 p = children[i].localPosition;
				p.x = x + widths[i] / 2f;
				children[i].localPosition = p;
				x += widths[i] + Padding;
			}
		}
	}
}
