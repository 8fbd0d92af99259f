using UnityEngine;

namespace Zenmetor.Destructible
{
	// A part of a destructible (body, head...) that shots and blasts hit.
	public class Hitable : MonoBehaviour
	{
	}
}
