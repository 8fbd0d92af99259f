using UnityEngine;

namespace Zenmetor.ContractKiller3
{
	// Lets an Update do something at most once per interval (real time); the first call after Reset does it.
	public class DoRarely
	{
		private float _lastTime = float.NegativeInfinity;

		public void Reset()
		{
			_lastTime = float.NegativeInfinity;
		}

		public bool DoEvery(float seconds)
		{
			float now = Time.realtimeSinceStartup;
			if (now - _lastTime < seconds)
			{
				return false;
			}
			_lastTime = now;
			return true;
		}
	}
}
