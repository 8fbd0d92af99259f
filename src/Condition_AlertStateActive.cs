/*
 * Becomes true once any unit enters alert state after Init and then stays true. Only Init resets
 * the flag, and Release drops the subscription.
 */
using System;
using UnityEngine;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Model;

namespace SS
{
    public class Condition_AlertStateActive : Condition, MessageUnitAlertStateActivated.ISubscriber
    {
		private bool _alertStateActive = false;
		
		public override void Init()
		{
			base.Init();
			GameMessenger.Get<MessageUnitAlertStateActivated>().Subscribe(this);
			_alertStateActive = false;
		}
		
		public override void Release()
		{
			GameMessenger.Get<MessageUnitAlertStateActivated>().Unsubscribe(this);
			base.Release();
		}
		
		public void OnUnitAlertStateActivated(Unit unit)
		{
			_alertStateActive = true;
		}
		
		public override bool Succeeded()
		{
			return _alertStateActive;
		}
    }
}
