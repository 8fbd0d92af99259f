using UnityEngine;

namespace Zenmetor.ContractKiller3
{
	// A place of a room where the player stands.
	public class PlayerNode : UnitNode
	{
	}
}
