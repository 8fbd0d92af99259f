/*
 * Latches true once a player node change toward ToNode is reported after Init; changes toward
 * other nodes are ignored. The flag is cleared before subscribing, and only Init clears it.
 */
using System;
using UnityEngine;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Model;

namespace SS
{
	public class Condition_PlayerNodeChangeStarted : Condition, MessagePlayerNodeChangeStarted.ISubscriber
	{
		public PlayerNode ToNode;
		
		private bool _nodeChangeStarted;
		
		public override void Init()
		{
			base.Init();
			_nodeChangeStarted = false;
			GameMessenger.Get<MessagePlayerNodeChangeStarted>().Subscribe(this);
		}
		
		public override void Release()
		{
			GameMessenger.Get<MessagePlayerNodeChangeStarted>().Unsubscribe(this);
			base.Release();
		}
		
		public void OnPlayerNodeChangeStarted(PlayerNode node)
		{
			if(node == ToNode) {
				_nodeChangeStarted = true;
			}
		}
		
		public override bool Succeeded()
		{
			return _nodeChangeStarted;
		}
	}
}
