// Stand-in for NGUI's UIProgressBar (Tasharen NGUI): keeps its value (0..1) and foreground widget.
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	float mValue = 1f;

	public UIWidget foregroundWidget;

	public float value
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}
}
