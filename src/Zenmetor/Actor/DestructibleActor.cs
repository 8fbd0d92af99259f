using UnityEngine;

namespace Zenmetor.Actor
{
	// The component of a destructible object (unit, door lock) that its HUD plate is kept for.
	public class DestructibleActor : MonoBehaviour
	{
	}
}
