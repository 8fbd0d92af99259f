using UnityEngine;

namespace Zenmetor
{
	// Lets a per-frame check through at most once per period (the first call, or after Reset, at once).
	public class DoRarely
	{
		private bool _done;
		private float _last;

		public bool DoEvery(float seconds)
		{
			float now = Time.unscaledTime;
			if (_done && now - _last < seconds)
			{
				return false;
			}
			_done = true;
			_last = now;
			return true;
		}

		public void Reset()
		{
			_done = false;
		}
	}
}
