using System;
using System.Globalization;
using UnityEngine;
using Object = UnityEngine.Object;

// The game's helpers for prefabs, UI layout and value conversion.
public static class Utils
{
	private const int UI_HEIGHT = 640;

	public static Object Load(string path)
	{
		return Resources.Load(path);
	}

	public static GameObject Instantiate(Object prefab)
	{
		return (GameObject)Object.Instantiate(prefab);
	}

	public static GameObject LoadAndInstantiate(string path)
	{
		return Instantiate(Load(path));
	}

	public static T FindObjectOfType<T>() where T : Object
	{
		return (T)Object.FindObjectOfType(typeof(T));
	}

	public static void PlaceUnder(this GameObject go, Transform parent)
	{
		Vector3 scale = go.transform.localScale;
		Vector3 position = go.transform.localPosition;
		Quaternion rotation = go.transform.localRotation;
		go.transform.parent = parent;
		go.transform.localScale = scale;
		go.transform.localPosition = position;
		go.transform.localRotation = rotation;
	}

	public static void PlaceUnderAndApplyLayer(this GameObject go, Transform parent)
	{
		PlaceUnder(go, parent);
		foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
			t.gameObject.layer = parent.gameObject.layer;
	}

	// Moves the NGUI drawing depth of everything under go by steps.
	public static void Shift(GameObject go, int steps)
	{
		foreach (UIPanel panel in go.GetComponentsInChildren<UIPanel>(true))
			panel.depth += steps;
		foreach (UIWidget widget in go.GetComponentsInChildren<UIWidget>(true))
			widget.depth += steps;
	}

	public static float GetScreenAspect()
	{
		return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;
	}

	public static int GetHeight()
	{
		return UI_HEIGHT;
	}

	public static int GetWidth()
	{
		return Mathf.RoundToInt(UI_HEIGHT * GetScreenAspect());
	}

	// A world point seen by the main camera, put at the same place of the screen in hudCamera's world.
	public static Vector3 TransformCoordFromMainCameraSpace(Camera hudCamera, Vector3 worldPosition, out float distanceFromCamera, out bool isVisible)
	{
		Vector3 viewport = Camera.main.WorldToViewportPoint(worldPosition);
		distanceFromCamera = viewport.z;
		isVisible = viewport.z > 0f && viewport.x >= 0f && viewport.x <= 1f && viewport.y >= 0f && viewport.y <= 1f;
		viewport.z = 0f;
		return hudCamera.ViewportToWorldPoint(viewport);
	}

	public static string GetLimitedName(string name)
	{
		int max = Zenmetor.ContractKiller3.Config.UI_MAX_NAME_LENGTH;
		if (string.IsNullOrEmpty(name) || name.Length <= max)
			return name;
		return name.Substring(0, max - 3) + "...";
	}

	public static T ChangeType<T>(string value)
	{
		Type type = typeof(T);
		if (type.IsEnum)
			return (T)Enum.Parse(type, value, true);
		return (T)Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
	}
}
