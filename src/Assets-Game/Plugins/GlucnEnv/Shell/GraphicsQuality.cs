using System;
using UnityEngine;

public enum PostFxAvailability
{
	Allow,
	Avoid
}

// The graphics quality level of the device and the settings of each level (from the QualitySettings prefab).
public class GraphicsQuality : MonoBehaviour
{
	public enum Quality
	{
		Low,
		Medium,
		High
	}

	[Serializable]
	public class Settings
	{
		public int uiAnimationsLod = 1;
		public bool disableRuntimeAnalytics = false;
		public PostFxAvailability postFX = PostFxAvailability.Allow;
	}

	public Quality quality = Quality.High;
	public Settings[] settings;

	private readonly Settings _defaultSettings = new Settings();

	public Settings currentQuality
	{
		get
		{
			int i = (int)quality;
			return settings != null && i < settings.Length && settings[i] != null ? settings[i] : _defaultSettings;
		}
	}

	public bool IsBetterThanCurrent(Quality threshold)
	{
		return threshold > quality;
	}
}
