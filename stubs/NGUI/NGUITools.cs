// Stand-in for NGUI's NGUITools (Tasharen NGUI): the component, camera and layer helpers the game calls.
using UnityEngine;

public static class NGUITools
{
	public static T AddMissingComponent<T>(this GameObject go) where T : Component
	{
		T comp = go.GetComponent<T>();
		if (comp == null)
		{
			comp = go.AddComponent<T>();
		}
		return comp;
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null)
		{
			return null;
		}
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null)
			{
				return comp;
			}
		}
		return null;
	}

	// The first UI camera (else the main camera) that draws the layer.
	public static Camera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		foreach (UICamera uiCam in UICamera.list)
		{
			Camera cam = uiCam.cachedCamera;
			if (cam != null && (cam.cullingMask & mask) != 0)
			{
				return cam;
			}
		}
		Camera main = Camera.main;
		if (main != null && (main.cullingMask & mask) != 0)
		{
			return main;
		}
		return null;
	}

	public static void SetChildLayer(Transform t, int layer)
	{
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			child.gameObject.layer = layer;
			SetChildLayer(child, layer);
		}
	}
}
