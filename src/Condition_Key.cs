/*
 * True on every frame while Key is held down.
 */
using UnityEngine;

namespace SS
{
	public class Condition_Key : Condition
	{
		public KeyCode Key;
		
		public override bool Succeeded()
		{
			return Input.GetKey(Key);
		}
	}
}
