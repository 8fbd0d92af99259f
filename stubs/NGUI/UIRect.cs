// Stand-in for NGUI's UIRect (Tasharen NGUI): the base of widgets and panels; keeps alpha and anchors.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public class AnchorPoint
	{
		public int absolute;
	}

	public AnchorPoint bottomAnchor = new AnchorPoint();

	public abstract float alpha { get; set; }
}
