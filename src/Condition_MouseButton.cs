/*
 * True while the mouse button is held: 0 is left, 1 right and 2 middle.
 */
using UnityEngine;

namespace SS
{
	public class Condition_MouseButton : Condition
	{
		public int Button;
		
		public override bool Succeeded()
		{
			return Input.GetMouseButton (Button);
		}
	}
}
