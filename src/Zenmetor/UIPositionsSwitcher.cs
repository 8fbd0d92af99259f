using UnityEngine;

namespace Zenmetor
{
	// Puts the object at one of its preset local positions.
	public class UIPositionsSwitcher : MonoBehaviour
	{
		public Vector3[] Positions;

		public void SetPositionNumber(int number)
		{
			if (Positions != null && number >= 0 && number < Positions.Length)
			{
				transform.localPosition = Positions[number];
			}
		}
	}
}
