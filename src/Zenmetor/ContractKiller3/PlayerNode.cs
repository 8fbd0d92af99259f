using UnityEngine;

namespace Zenmetor.ContractKiller3
{
	// A place of a room where the player stands, in cover; the covers he can move to from it.
	public class PlayerNode : UnitNode
	{
		public PlayerNode Left;
		public PlayerNode Right;
		public PlayerNode Forward;
	}
}
