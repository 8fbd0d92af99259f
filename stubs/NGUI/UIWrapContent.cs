// Stand-in for NGUI's UIWrapContent (Tasharen NGUI): lines its children up itemSize apart along the scroll view's axis.
using System.Collections.Generic;
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
	public int itemSize = 100;

	public void SortBasedOnScrollMovement()
	{
		UIScrollView scroll = NGUITools.FindInParents<UIScrollView>(gameObject);
		bool horizontal = scroll == null || scroll.movement == UIScrollView.Movement.Horizontal;
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			children.Add(transform.GetChild(i));
		}
		children = UIGrid.Sort(children, horizontal ? UIGrid.Sorting.Horizontal : UIGrid.Sorting.Vertical);
		for (int i = 0; i < children.Count; i++)
		{
			children[i].localPosition = horizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
		}
	}
}
