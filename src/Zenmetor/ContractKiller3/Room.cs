using UnityEngine;

namespace Zenmetor.ContractKiller3
{
	// A room of the mission level: the parent of its player nodes and scripted sequences.
	public class Room : MonoBehaviour
	{
	}
}
