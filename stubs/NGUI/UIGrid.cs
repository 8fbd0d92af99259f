// Stand-in for NGUI's UIGrid (Tasharen NGUI): Reposition lays the active children out in cells, sorted as NGUI sorts.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public enum Sorting
	{
		None,
		Alphabetic,
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	void Start()
	{
		Reposition();
	}

	public Transform GetChild(int index)
	{
		List<Transform> list = GetChildList();
		return index < list.Count ? list[index] : null;
	}

	public void Reposition()
	{
		List<Transform> list = GetChildList();
		int x = 0;
		int y = 0;
		foreach (Transform t in list)
		{
			float depth = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, depth)
				: new Vector3(cellWidth * y, -cellHeight * x, depth);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}

	List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (t.gameObject.activeSelf)
			{
				list.Add(t);
			}
		}
		return Sort(list, sorting);
	}

	// Stable, so children that compare equal keep their order.
	internal static List<Transform> Sort(List<Transform> list, Sorting by)
	{
		switch (by)
		{
			case Sorting.Alphabetic:
				return list.OrderBy(t => t.name, System.StringComparer.CurrentCulture).ToList();
			case Sorting.Horizontal:
				return list.OrderBy(t => t.localPosition.x).ToList();
			case Sorting.Vertical:
				return list.OrderByDescending(t => t.localPosition.y).ToList();
		}
		return list;
	}
}
