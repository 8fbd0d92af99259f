/*
 * Latches true when a bomb is planted while the player stands on Node. The message carries no
 * position, so the player's current node at the moment of the message decides. Init resets the
 * flag.
 */
using System;
using UnityEngine;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Model;

namespace SS
{
	public class Condition_BombPlantedAtNode : Condition, MessageBombPlanted.ISubscriber
	{
		public PlayerNode Node;
		
		private bool _bombPlanted = false;
		
		public override void Init()
		{
			base.Init();
			GameMessenger.Get<MessageBombPlanted>().Subscribe(this);
			_bombPlanted = false;
		}
		
		public override void Release()
		{
			GameMessenger.Get<MessageBombPlanted>().Unsubscribe(this);
			base.Release();
		}
		
		public void OnBombPlanted()
		{
			if(Node == Zenmetor.ContractKiller3.GameplayController.PlayerController.Protagonist.travelingBehaviour.CurrentNode) {
				_bombPlanted = true;
			}
		}
		
		public override bool Succeeded()
		{
			return _bombPlanted;
		}
	}
}
