// Stand-in for NGUI's UIRoot (Tasharen NGUI): the top of a UI hierarchy; enabled roots are in `list`.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public static List<UIRoot> list = new List<UIRoot>();

	void OnEnable()
	{
		list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}
}
