/*
 * Parses a reference patching schedule from bytes, then watches server time for the next moment
 * any patch timing window starts or ends. At that moment it invokes the callback given to Init and
 * searches again. Until Init finds a window, Update does nothing.
 */
using System;
using Zenmetor.ContractKiller3;

namespace Services
{
	public class Overrides : Service
	{
		public readonly TimeSpan Delta = new TimeSpan(0, 0, 1);

		private DateTime _nearestOverrideChangeTime;
		private bool _waitingForOverrideChange;
		private Action _onOverrideChanged;

		public void Init(byte[] referenceOverride, Action onOverrideChanged)
		{
			Env.play.reference.ParsePatchingSchedule(new System.IO.MemoryStream(referenceOverride));
			_onOverrideChanged = onOverrideChanged;
			FindNearestOverrideChangeTime();
		}

		public void FindNearestOverrideChangeTime()
		{
			_waitingForOverrideChange = false;
			// With no ranges found, the time stays at MaxValue and waiting stays false, so Update
			// idles.
			_nearestOverrideChangeTime = DateTime.MaxValue;
			DateTime now = Env.serverTime.UtcNow;
			foreach (var patch in Env.play.reference.patchingSchedule.patches)
			{
				foreach (var timing in patch.timings)
				{
					TimeRange timeRange = timing.GetCloseRange(now);
					if (timeRange == null) continue;

					// A future start is used, and otherwise the end; at 12:00 a 11:00–13:00 range
					// gives 13:00, and a 14:00–15:00 range gives 14:00.
					DateTime closestMoment = timeRange.start;
					if (closestMoment < now)
					{
						closestMoment = timeRange.end;
					}
					if (closestMoment < _nearestOverrideChangeTime)
					{
						_nearestOverrideChangeTime = closestMoment;
					}
					
					if (!_waitingForOverrideChange)
					{
						_waitingForOverrideChange = true;
					}
				}
			}
			// One second is added, so a boundary at 13:00 fires at 13:00:01, after the change has
			// taken effect.
			if(_waitingForOverrideChange) _nearestOverrideChangeTime += Delta;
		}

		public override void Update()
		{
			if (GameplayController.isGameplayActive) return;

			base.Update();

			if (!_waitingForOverrideChange) return;

			if (Env.serverTime.UtcNow >= _nearestOverrideChangeTime)
			{
				LangUtils.InvokeEvent(_onOverrideChanged);
				// The search runs again after the callback, so windows are handled one boundary at
				// a time.
				FindNearestOverrideChangeTime();
			}
		}
	}
}
