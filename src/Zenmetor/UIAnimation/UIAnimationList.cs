using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenmetor.UIAnimation
{
	// A group of animations played, stopped and waited on together.
	public class UIAnimationList : List<UIAnimation>
	{
		public UIAnimationList()
		{
		}

		public UIAnimationList(int capacity) : base(capacity)
		{
		}

		public void PopulateFrom(GameObject root, bool includeInactive, Func<UIAnimation, bool> filter)
		{
			foreach (UIAnimation a in root.GetComponentsInChildren<UIAnimation>(includeInactive))
			{
				if (filter == null || filter(a))
				{
					Add(a);
				}
			}
		}

		public void Play()
		{
			ForEach(a => { if (a != null) a.Play(); });
		}

		public void ForcePlay()
		{
			ForEach(a => { if (a != null) a.ForcePlay(); });
		}

		public void Stop()
		{
			ForEach(a => { if (a != null) a.Stop(); });
		}

		public void StopAndClear()
		{
			Stop();
			Clear();
		}

		public bool IsPlaying()
		{
			return Exists(a => a != null && a.isPlaying);
		}

		public UIAnimation GetLongest()
		{
			UIAnimation longest = null;
			foreach (UIAnimation a in this)
			{
				if (a != null && (longest == null || a.TotalTime > longest.TotalTime))
				{
					longest = a;
				}
			}
			return longest;
		}
	}
}
