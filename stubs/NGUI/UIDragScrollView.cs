// Stand-in for NGUI's UIDragScrollView (Tasharen NGUI): names the scroll view its object's drags would move.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}
