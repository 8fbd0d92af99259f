// Stand-in for NGUI's SpringPanel (Tasharen NGUI): the scroll view's spring motion; this stand-in never springs.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
}
