using UnityEngine;

namespace Zenmetor.ContractKiller3
{
	// A point of the room where a unit can stand.
	public class UnitNode : MonoBehaviour
	{
	}
}
