/*
 * Provides the current UTC time, taken from the server when online and from the device otherwise.
 * UpdateServerTime stores each server value and sets the flag that HasValidServerTime reads.
 */
using System;
using UnityEngine;

namespace Services
{
	public class ServerTime : Service
	{
		private DateTime _utcNow;
		private DateTime _lastResponsedUTCNow = System.DateTime.UtcNow;
		private DateTime _lastResponsedLocalTime = System.DateTime.Now;
        
		public ServerTime()
		{
		}

		public DateTime UtcNow
		{
			get
			{
				if(!Env.Online)
				{
					return System.DateTime.UtcNow;
				}

				// Online, this is the last server time, advanced on every Update by the real-time
				// delta in whole milliseconds.
				return _utcNow;
			}
		}

		public DateTime ApproximatelyUtcNow
		{
			get
			{
				if( !Env.Online )
				{
					return System.DateTime.UtcNow;
				}

				// Example: a server time S received when the local clock read L gives S plus 30 s
				// once the local clock reads L plus 30 s.
				return _lastResponsedUTCNow + (System.DateTime.Now - _lastResponsedLocalTime);
			}
		}

		public bool HasValidServerTime
		{
			get
			{
				return Env.flags.Has(EnvFlags.HasValidServerTime);
			}
		}

		public void UpdateServerTime(System.DateTime serverTime)
		{
			_utcNow = serverTime;
            
			_lastResponsedUTCNow = serverTime;
			_lastResponsedLocalTime = System.DateTime.Now;
            
			Env.flags.Set(EnvFlags.HasValidServerTime);
		}

		public override void Update()
		{
			base.Update();

			// Update time
			int msDelta = Mathf.RoundToInt(Env.realTime.Delta*1000f);
			this._utcNow = this._utcNow.Add(new TimeSpan(0, 0, 0, 0, msDelta));
		}
	}
}
