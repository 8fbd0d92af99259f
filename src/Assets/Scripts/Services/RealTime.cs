/*
 * Tracks unscaled real time: SinceStartup reads Unity's clock, and Update stores the seconds since
 * the previous Update in Delta.
 */
using UnityEngine;

namespace Services
{
	public class RealTime : Service
	{
		private float _lastUpdateTime;

		public RealTime()
		{
		}

		public float Delta
		{
			get;
			private set;
		}

		public float SinceStartup
		{
			get
			{
				return Time.realtimeSinceStartup;
			}
		}

		public override void Update()
		{
			base.Update();

			float sinceStartup = SinceStartup;
			// The first Delta is measured from zero, so it spans all the time since startup.
			Delta = sinceStartup - _lastUpdateTime;
			_lastUpdateTime = sinceStartup;
		}
	}
}
