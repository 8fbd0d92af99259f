// Stand-in for NGUI's UIInput (Tasharen NGUI): keeps its value, selection and keyboard type; no keyboard here.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public enum KeyboardType
	{
		Default,
		NamePhonePad,
	}

	string mValue = "";

	public KeyboardType keyboardType = KeyboardType.Default;
	public bool isSelected;

	public string value
	{
		get { return mValue; }
		set { mValue = value ?? ""; }
	}
}
