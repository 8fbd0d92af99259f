/*
 * Checks on each call whether the player's current node is Node; the result does not latch.
 */
using UnityEngine;
using Zenmetor.ContractKiller3.Model;

namespace SS
{
	public class Condition_PlayerAtNode : Condition
	{
		public Zenmetor.ContractKiller3.PlayerNode Node;

		public override bool Succeeded()
		{
			return Zenmetor.ContractKiller3.GameplayController.PlayerController.Protagonist.travelingBehaviour.CurrentNode == Node;
		}
	}
}
