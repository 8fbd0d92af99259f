// Stand-in for NGUI's UICamera (Tasharen NGUI): the UI camera; enabled ones are in `list`. No touch input here: a tap
// is the message sent to the touched object, lastTouchPosition the screen point it was touched at.
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
	public static List<UICamera> list = new List<UICamera>();
	public static Vector2 lastTouchPosition;

	Camera mCam;

	public Camera cachedCamera
	{
		get
		{
			if (mCam == null)
			{
				mCam = GetComponent<Camera>();
			}
			return mCam;
		}
	}

	void OnEnable()
	{
		list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}
}
