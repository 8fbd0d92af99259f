/*
 * Latches true on the first unit-death message after Init and ignores all of the message's
 * arguments. Only Init clears the flag, and Release unsubscribes.
 */
using System;
using UnityEngine;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Model;

namespace SS
{
    public class Condition_AnyUnitDied : Condition, MessageUnitDied.ISubscriber
    {
		private bool _unitDied;
		
		public override void Init()
		{
			base.Init();
			GameMessenger.Get<MessageUnitDied>().Subscribe(this);
			_unitDied = false;
		}
		
		public override void Release()
		{
			GameMessenger.Get<MessageUnitDied>().Unsubscribe(this);
			base.Release();
		}
		
		public void OnUnitDied(Unit unit, Zenmetor.Destructible.IWeapon weapon, Zenmetor.Destructible.Hitable hitable)
		{
            _unitDied = true;
		}
		
		public override bool Succeeded()
		{
			return _unitDied;
		}
    }
}
