using UnityEngine;

namespace Zenmetor
{
	// The maker's common MonoBehaviour base.
	public class MonoBehaviourExt : MonoBehaviour
	{
	}
}
