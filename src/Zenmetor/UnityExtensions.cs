using System.Collections.Generic;
using UnityEngine;

namespace Zenmetor
{
	// Short-hands on Transform used by the UI code.
	public static class UnityExtensions
	{
		public static void DestroyChilds(this Transform transform)
		{
			List<GameObject> children = new List<GameObject>();
			foreach (Transform child in transform)
			{
				children.Add(child.gameObject);
			}
			foreach (GameObject child in children)
			{
				child.transform.parent = null;
				Object.Destroy(child);
			}
		}

		public static void SetLocalX(this Transform transform, float x)
		{
			Vector3 p = transform.localPosition;
			p.x = x;
			transform.localPosition = p;
		}

		public static void SetLocalY(this Transform transform, float y)
		{
			Vector3 p = transform.localPosition;
			p.y = y;
			transform.localPosition = p;
		}

		public static void SetLocalPosition(this Transform transform, float x, float y, float z)
		{
			transform.localPosition = new Vector3(x, y, z);
		}

		public static void SetLocalScale(this Transform transform, float scale)
		{
			transform.localScale = new Vector3(scale, scale, scale);
		}

		public static void Reset(this Transform transform)
		{
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;
			transform.localScale = Vector3.one;
		}
	}
}
