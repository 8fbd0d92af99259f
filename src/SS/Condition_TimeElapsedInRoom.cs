/*
 * True once Seconds of game time have passed since Init. For example, Init at 12 s with Seconds 5
 * gives true from 17 s.
 */
using UnityEngine;
using Zenmetor.ContractKiller3;

namespace SS
{
	public class Condition_TimeElapsedInRoom : Condition
	{
		public float Seconds;
		
		private float _roomEnteringTime;
		
		public override void Init()
		{
			base.Init();
			_roomEnteringTime = Time.time;
		}
		
		public override bool Succeeded()
		{
			return Time.time - _roomEnteringTime >= Seconds;
		}
	}
}
