/*
 * Latches true once a war-state message arrives after Init and stays true until the next Init;
 * Release removes the subscription.
 */
using System;
using UnityEngine;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Model;

namespace SS
{
	public class Condition_WarStateActive : Condition, MessageUnitWarStateActivated.ISubscriber
	{
		private bool _warStateActive;
		
		public override void Init()
		{
			base.Init();
			GameMessenger.Get<MessageUnitWarStateActivated>().Subscribe(this);
			_warStateActive = false;
		}
		
		public override void Release()
		{
			GameMessenger.Get<MessageUnitWarStateActivated>().Unsubscribe(this);
			base.Release();
		}
		
		public void OnUnitWarStateActivated()
		{
			_warStateActive = true;
		}
		
		public override bool Succeeded()
		{
			return _warStateActive;
		}
	}
}
